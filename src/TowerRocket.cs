/*
 * Single-row tower that fires pooled rockets about every 1.2 seconds, or 0.8 when speed-upgraded,
 * dealing 1 damage or 1.6 when power-upgraded.
 */
using UnityEngine;

public class TowerRocket : Tower {
	// editor
	public Rocket rocketPrefab;

	private float rocketDistance {
		get {
			if (powerUpgraded) {
				// Both branches return 50, so the power upgrade leaves rocket distance unchanged.
				return 50;
			} else {
				return 50;
			}
		}
	}
	private float rocketDamage {
		get {
			if (powerUpgraded) {
				return 1.6f;
			} else {
				return 1f;
			}
		}
		
	}

	// Use this for initialization
	void Start () {
		fireIntervalNormalSpeed = 1.2f;
		fireIntervalUpgradedSpeed = 0.8f;
	}

	public override void Fire () {
		Game.Instance.achievementWithoutTowerFire = false;
		var bullet = ObjectPool.Spawn(rocketPrefab.gameObject, transform.position + new Vector3(0, 0, -60f)).GetComponent<Rocket>();
		bullet.distance = rocketDistance;
		bullet.damage = rocketDamage;
		// Distance and damage are assigned before Init, so the rocket starts with them.
		bullet.Init();
	}

	public override bool EnemyWithinRange () {
		return CollisionManager.EnemyOnRow(row);
	}
}
