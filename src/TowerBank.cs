/*
 * Bank tower that needs no target: every fire interval it spawns a pooled cash pickup just below
 * itself, worth the normal or upgraded value.
 */
using UnityEngine;

public class TowerBank : Tower {
	// editor
	public BankCash bankCashPrefab;

	void Start() {
		if (Game.Instance.GetCurrentLevel() == 0) {
			fireIntervalNormalSpeed = Game.BANK_CASH_SPAWN_INTERVAL_ON_TUTORIAL;
		} else {
			fireIntervalNormalSpeed = Game.BANK_CASH_SPAWN_INTERVAL;
		}
		// The upgraded speed is always 80% of whichever interval was chosen, so an interval of 10
		// becomes 8.
		fireIntervalUpgradedSpeed = 0.8f * fireIntervalNormalSpeed;
	}

	private int cashValue {
		get { // amount of spawned money
			if (powerUpgraded) {
				return Game.BANK_CASH_VALUE_UPGRADED;
			} else {
				return Game.BANK_CASH_VALUE_NORMAL;
			}
		}
	}
	
	public override void Fire () {
		BankCash bank = ObjectPool.Spawn(bankCashPrefab.gameObject, transform.position + new Vector3(0, 0, -50f)).GetComponent<BankCash>();
		// Reset is called on the spawned pickup before its target height and value are set.
		bank.Reset();
		bank.destY = transform.position.y - 5f;
		bank.value = cashValue;
	}

	public override bool EnemyWithinRange () {
		return true;
	}
}
