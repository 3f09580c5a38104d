/*
 * Single-row tower that fires a pooled simple bullet about every 2 seconds, or 1.5 when
 * speed-upgraded, dealing 0.7 damage or 0.95 when power-upgraded.
 */
using UnityEngine;

public class TowerSimple : Tower {
	// editor
	public BulletSimple bulletSimplePrefab;

	private float bulletDamage {
		get {
			if (powerUpgraded) {
				return 0.95f;
			} else {
				return 0.7f;
			}
		}

	}

	// Use this for initialization
	void Start () {
		fireIntervalNormalSpeed = 2f;
		fireIntervalUpgradedSpeed = 1.5f;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public override void Fire () {
		// Any shot clears the flag for the achievement about finishing without tower fire.
		Game.Instance.achievementWithoutTowerFire = false;
		var bullet = ObjectPool.Spawn(bulletSimplePrefab.gameObject, transform.position + new Vector3(0, 0, -60f), Quaternion.identity).GetComponent<BulletSimple>();
		bullet.damage = bulletDamage;
		bullet.Init();
	}
	
	public override bool EnemyWithinRange () {
		return CollisionManager.EnemyOnRow(row);
	}
}
