/*
 * Single-row tower that, about every 4 seconds or 3 when speed-upgraded, spawns a pooled freezer
 * bullet 60 units in front of itself.
 */
using UnityEngine;

public class TowerFreezer : Tower {
	// editor
	public BulletFreezer bulletFreezerPrefab;

	// Use this for initialization
	void Start () {
		fireIntervalNormalSpeed = 4f;
		fireIntervalUpgradedSpeed = 3f;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public override void Fire () {
		var bullet = ObjectPool.Spawn(bulletFreezerPrefab.gameObject, transform.position + new Vector3(0, 0, -60f), Quaternion.identity).GetComponent<BulletFreezer>();
		// The upgrade flag is set before Init, so Init already has it.
		bullet.upgraded = powerUpgraded;
		bullet.Init();
	}

	public override bool EnemyWithinRange () {
		return CollisionManager.EnemyOnRow(row);
	}
}
