// Stand-in for the ObjectPool library: Spawn reuses a recycled copy of the prefab or instantiates
// one; Recycle deactivates a copy for reuse.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
	static readonly Dictionary<GameObject, List<GameObject>> recycled = new Dictionary<GameObject, List<GameObject>>();
	static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

	public static GameObject Spawn(GameObject prefab) { return Spawn(prefab, prefab.transform.localPosition, prefab.transform.localRotation); }

	public static GameObject Spawn(GameObject prefab, Vector3 position) { return Spawn(prefab, position, prefab.transform.localRotation); }

	public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		List<GameObject> list;
		if (!recycled.TryGetValue(prefab, out list)) recycled[prefab] = list = new List<GameObject>();
		list.RemoveAll(o => !o);
		GameObject obj;
		if (list.Count > 0)
		{
			obj = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			obj.transform.position = position;
			obj.transform.localRotation = rotation;
		}
		else
		{
			obj = (GameObject)Object.Instantiate(prefab, position, rotation);
			prefabOf[obj] = prefab;
		}
		obj.SetActive(true);
		return obj;
	}

	public static void Recycle(GameObject obj)
	{
		GameObject prefab;
		if (!prefabOf.TryGetValue(obj, out prefab))
		{
			Object.Destroy(obj);
			return;
		}
		obj.SetActive(false);
		if (!recycled[prefab].Contains(obj)) recycled[prefab].Add(obj);
	}
}
