/*
 * Area tower whose shots grow a shared explosion sprite at its position and damage every object
 * tagged Enemy within 130 units, or 180 when power-upgraded. It counts an enemy as in range on its
 * own row or on either neighbouring row.
 */
using UnityEngine;

public class TowerArea : Tower {
	public const float AREA_EXPLOSION_Z_POSITION = -52f;
	// editor
	public GameObject fireParticle;
	public GameObject fireParticlePowerUpgraded;

	private float distance { // distance of area damage
		get {
			if (powerUpgraded) {
				return 180;
			} else {
				return 130;
			}
		}
	}
	private float damage { // damage of area
		get {
			if (powerUpgraded) {
				return 1.7f;
			} else {
				return 1.1f;
			}
		}
		
	}

	// Use this for initialization
	void Start () {
		fireIntervalNormalSpeed = 2f;
		fireIntervalUpgradedSpeed = 1f;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public override void Fire () {
		SoundsContainer.Instance.enemyHitArea.PlayOneShot(SoundsContainer.Instance.enemyHitArea.clip);
		Game.Instance.achievementWithoutTowerFire = false;
		// display explosion
		GameObject areaExplosion = Game.Instance.GetAreaExplosion();

		Vector3 position = transform.position;
		position.z += AREA_EXPLOSION_Z_POSITION;
		areaExplosion.transform.position = position;

		// Cancelling stops a tween from an earlier shot that may still be scaling the same
		// explosion object.
		LeanTween.cancel(areaExplosion);

		areaExplosion.transform.localScale = Vector3.zero;
		// The explosion ends at scale distance / 160: 130 / 160 = 0.8125 normally and 180 / 160 =
		// 1.125 when upgraded.
		LeanTween.scale(areaExplosion, Vector3.one * distance / 160f, 1f).setEase(LeanTweenType.easeOutSine);

		// find all enemies to whom distance <= distance
		var enemies = GameObject.FindGameObjectsWithTag("Enemy");
		Vector2 tower = new Vector2(transform.position.x, transform.position.y);
		foreach (GameObject e in enemies) {
			Enemy enemy = e.GetComponent<Enemy>();
			Vector2 enemyPos = new Vector2(enemy.transform.position.x, enemy.transform.position.y);
			// Distance uses only x and y, so depth offsets between tower and enemies don't matter.
			if (Vector2.Distance(tower, enemyPos) <= distance) {
				enemy.OnHit(damage, true);
			}
		}
	}

	public override bool EnemyWithinRange () {
		return CollisionManager.EnemyOnRow(row - 1) ||
			CollisionManager.EnemyOnRow(row) ||
				CollisionManager.EnemyOnRow(row + 1);
	}
}
