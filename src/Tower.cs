/*
 * Base behaviour for placed towers. Each FixedUpdate counts down a fire timer and, once the
 * subclass reports an enemy in range, calls its Fire and replays the sprite animation. When turbo
 * is unlocked, holding the tower's button with an enemy in range turns turbo on after a start
 * delay, speeding the timer and animation and charging one crystal per period until the balance
 * runs out. Subclasses set both fire intervals in Start. Hit lowers life and at zero shrinks and
 * then destroys the tower.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

public abstract class Tower : MonoBehaviour {
	// public
	public enum Type {
		Bank,
		Normal,
		Freezer,
		ShiftBack,
		Rocket,
		Area
	}
	public bool powerUpgraded;
	public bool speedUpgraded;
	public Animation spriteAnimation;

	[HideInInspector]
	public int towerPrice;

	// private
	private float timeToNextFire;

	public float life = 1;
	
	public CellController cell;
	public int row;
	private bool firstUpdate = true;

	private UIButton button;

	// Database
	public Type type;

	protected float fireIntervalNormalSpeed;
	protected float fireIntervalUpgradedSpeed;

	public abstract void Fire();
	public abstract bool EnemyWithinRange();

	protected float fireInterval {
		get {
			if (speedUpgraded) {
				return fireIntervalUpgradedSpeed;
			} else {
				return fireIntervalNormalSpeed;
			}
		}
	}

	private float pressTime; // time for pressing the turbo button and for counting will we show tower upgrade window
	private float timeToPayForTurbo = Game.POWERUP_TURBO_START_TIME;
	private bool turboFail; // a failed payment keeps turbo off until the tower is let go
	protected float turboTimeFor1Coin = 3f;
	public List<Enemy> touchingEnemies = new List<Enemy>();

	private void Awake () {
		button = GetComponent<UIButton>();
		// Stopping the animation and keep for setting speed
		foreach (AnimationState state in spriteAnimation) {
			// Pushing every clip far past its end leaves the sprite in its final pose until Fire
			// calls Play.
			state.time = 100f;
		}
	}

	private void FixedUpdate () {
		if (touchingEnemies.Count > 0) {
			// Touching enemies make the sprite wobble between -4 and 4 degrees: PingPong over 0.2
			// minus 0.1 gives -0.1 to 0.1, times 40.
			spriteAnimation.transform.localRotation = Quaternion.Euler(0, -180, (Mathf.PingPong(Time.time, 0.2f) - 0.1f) * 40f);
		} else {
			spriteAnimation.transform.localRotation = Quaternion.Euler(0, -180, 0);
		}
		if (Game.Instance.gameOver || life <= 0) {
			return;
		}
		bool turboActive = false;
		if (Game.Instance.POWERUP_TURBO_UNLOCKED) {
			if (button.controlState == UIButton.CONTROL_STATE.ACTIVE && EnemyWithinRange()) {
				pressTime += Time.deltaTime;
				// A loop rather than an if, so a long frame pays for every period it crossed; with
				// start time S and pressTime S+7, crystals are taken at S, S+3 and S+6.
				while (pressTime >= timeToPayForTurbo) { // in case of time lags
				if (timeToPayForTurbo == Game.POWERUP_TURBO_START_TIME) { // play sound first time
						SoundsContainer.Instance.towerTurbo.PlayOneShot(SoundsContainer.Instance.towerTurbo.clip);
					}
					if (StoreInventory.GetItemBalance(GameStoreAssets.CRYSTAL_CURRENCY_ITEM_ID) > 0) {
						StoreInventory.TakeItem(GameStoreAssets.CRYSTAL_CURRENCY_ITEM_ID, 1);
					} else {
						turboFail = true;
					}
					timeToPayForTurbo += turboTimeFor1Coin;
				}
			} else {
				// Releasing the button or losing every target resets the whole charge cycle, so
				// the next press waits the full start delay again.
				pressTime = 0;
				timeToPayForTurbo = Game.POWERUP_TURBO_START_TIME;
				turboFail = false;
			}

			turboActive = pressTime >= Game.POWERUP_TURBO_START_TIME && !turboFail;
		}
		if (turboActive) {
			timeToNextFire -= Time.deltaTime * Game.POWERUP_TURBO_SPEEDUP;
		} else {
			timeToNextFire -= Time.deltaTime;
		}

		foreach (AnimationState state in spriteAnimation) {
			state.speed = turboActive ? Game.POWERUP_TURBO_SPEEDUP : 1f;
		}
		// Shoot
		if (timeToNextFire < 0f && EnemyWithinRange() && !firstUpdate) {
			Fire();
			if (spriteAnimation != null) {
				spriteAnimation.Play();
			}
			// The ±10% jitter keeps towers placed together from firing in lockstep.
			timeToNextFire = fireInterval * Random.Range(0.9f, 1.1f); // changing time for every tower
		}

		// Fixing UIButton
		GetComponent <UIButton>().scriptWithMethodToInvoke = this;
		firstUpdate = false;
	}

	public int upgradePrice {
		get {
			return towerPrice;

		}
	}

	private void ShowUpgradePanel() {
		// A press held long enough to start turbo does not also open the upgrade panel.
		if (pressTime < Game.POWERUP_TURBO_START_TIME) {
			UpgradePanel.Instance.Open(this);
        }
	}
	
	// returns TRUE if tower has 0 or less HP after new damage had been applied
	public bool Hit(float damage) {
		// Hits on a tower that is already dead change nothing and still return true.
		if (life <= 0f) {
			return true;
		}
		life -= damage;
		if (life < 0f) {
			life = 0;
		}
		if (life <= 0f) { // Destroy tower if it has 0 or less HP
			if (PauseGame.vibration) {
				Handheld.Vibrate();
			}
			if (!Game.Instance.gameOver) {
				SoundsContainer.Instance.towerDeath.PlayOneShot(SoundsContainer.Instance.towerDeath.clip);
			}
			Game.Instance.achievementWithoutLossTower = false;
			// The tween shrinks the tower before DestroyMe removes it, and calling OnDestroy
			// directly closes the upgrade panel at once rather than after the tween.
			LeanTween.scale(gameObject, new Vector3(0.5f, 0f, 1f), 0.5f).setOnComplete(DestroyMe).setEase(LeanTweenType.easeInBack);
			OnDestroy ();
			return true;
		}
		return false;
	}

	private void OnDestroy() {
		if (UpgradePanel.Instance != null && UpgradePanel.Instance.selectedTower == this) {
			UpgradePanel.Instance.Close();
			UpgradePanel.Instance.selectedTower = null;
		}
	}

	private void DestroyMe () {
		Destroy(gameObject);
	}
}
