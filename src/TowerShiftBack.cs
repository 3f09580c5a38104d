using UnityEngine;

/// <summary>
/// Single-row tower that pushes back every active enemy touching it, with force 1900 or 3000 when
/// power-upgraded, and plays one sound if any enemy was hit.
/// </summary>
public class TowerShiftBack : Tower {
	/// <summary>
	/// Both damage values are zero, so the OnHit calls here deal no damage.
	/// </summary>
	private const float NORMAL_DAMAGE = 0f;
	private const float UPGRADED_DAMAGE = 0f;

	// Use this for initialization
	void Start () {
		fireIntervalNormalSpeed = 1.4f;
		fireIntervalUpgradedSpeed = 1f;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public override void Fire () {
		bool enemyHit = false;
		foreach (Enemy enemy in touchingEnemies) {
			// Enemies whose objects are inactive are skipped and don't count as hits.
			if (enemy.gameObject.activeSelf) {
				if (powerUpgraded) {
					enemy.ShiftBack(3000f);
					enemy.OnHit(UPGRADED_DAMAGE, true);
				} else {
					enemy.ShiftBack(1900f);
					enemy.OnHit(NORMAL_DAMAGE, true);
				}
				enemyHit = true;
			}
		}
		if (enemyHit) {
			SoundsContainer.Instance.enemyHitShiftback.PlayOneShot(SoundsContainer.Instance.enemyHitShiftback.clip);
		}
	}

	public override bool EnemyWithinRange () {
		return CollisionManager.EnemyOnRow(row);
	}
}
