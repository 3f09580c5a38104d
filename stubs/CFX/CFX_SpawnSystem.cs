// Stand-in for the CFX particle spawn system: hands out pooled copies of a particle prefab in turn.
using System.Collections.Generic;
using UnityEngine;

public class CFX_SpawnSystem
{
	const int COPIES = 10;
	static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
	static readonly Dictionary<GameObject, int> next = new Dictionary<GameObject, int>();

	public static GameObject GetNextObject(GameObject prefab, bool activateObject = true)
	{
		List<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool)) pools[prefab] = pool = new List<GameObject>();
		pool.RemoveAll(o => !o);
		GameObject obj;
		if (pool.Count < COPIES)
		{
			obj = (GameObject)Object.Instantiate(prefab);
			pool.Add(obj);
		}
		else
		{
			int i;
			next.TryGetValue(prefab, out i);
			obj = pool[i % pool.Count];
			next[prefab] = i + 1;
		}
		if (activateObject) obj.SetActive(true);
		return obj;
	}
}
