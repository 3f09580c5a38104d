/*
 * Holds the game's shared audio sources as inspector fields and exposes them through a static
 * instance that is looked up on first use. Gameplay scripts go through Instance to play one-shot
 * effects.
 */
using UnityEngine;

public class SoundsContainer : MonoBehaviour {
	public AudioSource baseDamage;
	public AudioSource cameraMoveLeft;
	public AudioSource cameraMoveRight;
	public AudioSource cameraMoveCenter;
	public AudioSource coin;

	public AudioSource enemyAttack;
	public AudioSource enemyCrush;
	public AudioSource enemyDeath;
	public AudioSource enemyHitArea;
	public AudioSource enemyHitFreeze;
	public AudioSource enemyHitNormal;
	public AudioSource enemyHitRocket;
	public AudioSource enemyHitShiftback;

	public AudioSource placeTower;
	public AudioSource popup;

	public AudioSource powerupArmageddon;

	public AudioSource star;

	public AudioSource towerDeath;
	public AudioSource towerSold;
	public AudioSource towerTurbo;
	public AudioSource towerUpgrade;

	private static SoundsContainer instance;
	public static SoundsContainer Instance {
		get {
			if (instance == null) {
				// The lookup searches for the scene object named "Audio", so a scene without it
				// makes this access throw.
				instance = GameObject.Find("Audio").GetComponent<SoundsContainer>();
			}
			return instance;
		}
	}

	public void OnDestroy() {
		// Clearing the cache on destroy makes the next access search the newly loaded scene
		// instead of holding a destroyed reference.
		instance = null;
	}
}
