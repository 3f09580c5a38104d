/*
 * Drives one pooled enemy that walks left toward a tower. Reset derives its life, speed and damage
 * from EnemyBaseValues scaled by per-enemy rates. Update runs each frame: it fades the enemy in,
 * fades out the hit flash, counts down a freeze, moves the enemy and recycles it once it passes
 * behind the tower. Damage goes through OnHit, which updates the life bar and calls Kill at zero;
 * Kill plays a sound, spawns a particle burst, awards cash and recycles the object. Freeze,
 * ShiftBack and OnTouchingTower share freezeTime, shiftBackVelocity and touchingTower with Update,
 * and Reset clears all three.
 */
using UnityEngine;
using System.Collections;

public class Enemy : MonoBehaviour {

	const int ENEMY_CRUSH_PRICE = 1;
	public const float ENEMY_ONE_VALUE = 1f;
	public const float ENEMY_TWO_VALUE = 1.2f;
	public const float ENEMY_THREE_VALUE = 1.5f;
	public const float ENEMY_FOUR_VALUE = 2f;

	public int points = 5;
	public float mass = 80;
	public GameObject powPrefab;
	public UIProgressBar lifeBar;
	public UIButton flashImage;
	public GameObject iceCubePrefab;

	public GameObject sprite;
	public PackedSprite shadow;	// they share the spritemap
	public Animation spriteAnimation;

	public float speedRate;
	public float lifeRate;
	public float damageRate;

	float speed = 100;
	float life = 10;
	float damage = 1;
	float startLife;
	public int row;

	public enum Type {Normal, Fast, Crusher, Boss};
	public Type type;		// set by spawner

	float shiftBackVelocity;
	float lifeTime;

	/// <summary>
	/// Start frozen by ice cube
	/// </summary>
	public bool crystalFreezer;
	/// <summary>
	/// A negative value means not frozen; while it is positive, movement and animation stop.
	/// </summary>
	float freezeTime = -1;

	[HideInInspector]
	public bool touchingTower;
	float flashAlpha;

	Vector3 startSpritePosition;

	public void Reset () {
		// Rates are tenths of the base, e.g. baseLife 20 with lifeRate 10 gives 20 life; speed
		// also gets a random ±10% spread.
		life = EnemyBaseValues.baseLife * lifeRate / 10;
		speed = EnemyBaseValues.baseSpeed * speedRate / 10 * Random.Range(0.9f, 1.1f);

		damage = EnemyBaseValues.baseDamage * damageRate / 10;
		startLife = life;
		iceCubePrefab.SetActive(false);
		iceCubePrefab.GetComponent<UIButton>().SetColor(new Color(1, 1, 1, 0));

		touchingTower = false;
		flashAlpha = 0;

		freezeTime = -1;
		shiftBackVelocity = 0;
		lifeBar.Value = 1;
		flashImage.SetColor(new Color(1, 1, 1, 0));

		// Alpha restarts at zero so the sprite, life bar and shadow fade in again after reuse from
		// the pool.
		lifeTime = 0;
		sprite.GetComponent<UIButton>().SetColor(new Color(1, 1, 1, lifeTime));
		lifeBar.SetColor(new Color(lifeBar.color.r, lifeBar.color.g, lifeBar.color.b, lifeTime));
		shadow.SetColor(new Color(1, 1, 1, lifeTime));
	}

	void Start () {
		startSpritePosition = sprite.transform.localPosition;
	}

	void Update () {
		if (spriteAnimation) {
			foreach (AnimationState state in spriteAnimation) {
				state.speed = freezeTime > 0 ? 0 : 1;	// Pause on freeze
			}
		}
		if (spriteAnimation && !spriteAnimation.isPlaying && !touchingTower) {
			spriteAnimation.Play("Walk");
		}

		attackTimer += Time.deltaTime;

		flashImage.SetColor(new Color(1, 1, 1, flashAlpha));
		// A hit sets alpha to 1, which falls to 0 over 0.25 s.
		flashAlpha -= Time.deltaTime * 4;
		if (flashAlpha < 0) {
			flashAlpha = 0;
		}

		// Fades in over 0.5 s.
		lifeTime += Time.deltaTime * 2;
		if (lifeTime > 1) {
			lifeTime = 1;
		}
		sprite.GetComponent<UIButton>().SetColor(new Color(1, 1, 1, lifeTime));
		lifeBar.SetColor(new Color(lifeBar.color.r, lifeBar.color.g, lifeBar.color.b, lifeTime));
		shadow.SetColor(new Color(1, 1, 1, lifeTime));

		if (freezeTime > 0) {
			// In the last 0.25 s the ice cube fades out in step with the timer, e.g. 0.1 s left
			// gives alpha 0.4; before that it fades in at 4 per second.
			if (freezeTime < 0.25f) {
				iceCubePrefab.GetComponent<UIButton>().SetColor(new Color(1, 1, 1, freezeTime * 4f));
			} else {
				Color color = iceCubePrefab.GetComponent<UIButton>().Color;
				color.a = Mathf.Clamp01(color.a + Time.deltaTime * 4);
				iceCubePrefab.GetComponent<UIButton>().SetColor(color);
			}
		}

		if (freezeTime > 0) {
			freezeTime -= Time.deltaTime;
			if (freezeTime < 0) {
				iceCubePrefab.SetActive(false);
			}
		}

		// Contact with the tower halts movement, but a knockback still pushes the enemy away.
		if (!touchingTower || shiftBackVelocity > 0 || freezeTime > 0) {
			float velocity = 0;
			if (shiftBackVelocity > 0) {
				velocity = shiftBackVelocity;
				// Knockback decays by mass*60 per second, e.g. 600 with mass 80 lasts 600/4800 =
				// 0.125 s.
				shiftBackVelocity -= mass * 60 * Time.deltaTime;

				//if too close to board widen, move enemy back
				if (transform.position.x > 620) {
					shiftBackVelocity = 0;
					transform.position = transform.position + new Vector3(620 - transform.position.x, 0, 0);
				}
			}
			float enemySpeed = freezeTime > 0 ? 0 : speed;
			transform.position = transform.position + new Vector3((velocity - enemySpeed) * Time.deltaTime, 0, 0);

			//jump
			Vector3 newSpritePosition = sprite.transform.localPosition;
			// Using world x as the phase makes the bob follow position, so frozen or stopped
			// enemies hold their pose.
			float t = sprite.transform.parent.position.x; // determined by world position (nice to get uniform across enemies)
			if (type == Enemy.Type.Fast) {
				// Bobs ±10 units, one cycle every 2π*10 ≈ 63 units of travel.
				newSpritePosition.y = startSpritePosition.y + Mathf.Sin(t / 10) * 10;
				sprite.transform.localPosition = newSpritePosition;
			} else if (type == Enemy.Type.Crusher) {

			} else if (type == Enemy.Type.Boss) {
				sprite.transform.parent.localRotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Sin(t / 10) * 10));
			}

			//kill if behind tower
			if (transform.position.x < -700) {
				// An enemy that gets past costs one HP and cancels the no-damage achievement.
				HpText.Instance.SubtractHp(1);
				ObjectPool.Recycle(gameObject);
				Game.Instance.achievementWithoutDamageBase = false;
			}
		}

		if (freezeTime > 0) {
			// A frozen enemy loses 1 life per second, with no flash.
			OnHit(Time.deltaTime, false);
		}
	}

	//returns if killed
	public bool OnHit(float hitDamage = 1, bool doFlash = true) {
		if (doFlash) {
			flashAlpha = 1;
		}
		life -= hitDamage;
		if (life < 0) {
			life = 0;
		}
		lifeBar.Value = life/startLife;
		if (life == 0) {
			Kill();
			return true;
		}
		return false;
	}

	public void Kill() {
		SoundsContainer.Instance.enemyDeath.PlayOneShot(SoundsContainer.Instance.enemyDeath.clip);
		SpawnPow();
		CashText.Instance.AddCash(points);
		ObjectPool.Recycle(gameObject);
	}

	public void SpawnPow() {

		var screenPoint = Camera.main.WorldToScreenPoint(transform.position - Game.Instance.boardCamera.transform.localPosition);
		Vector3 particlePosition = Game.Instance.particleCamera.ScreenToWorldPoint(screenPoint);
		GameObject pow = CFX_SpawnSystem.GetNextObject(powPrefab, true);
		pow.transform.position = particlePosition;
	}

	public void Freeze(float time) {
		freezeTime = time;
		iceCubePrefab.SetActive(true);
	}

	/// <summary>
	/// The crystalFreezer flag makes a repeat call a no-op until this one ends; the kill comes 0.3
	/// s before the freeze would run out.
	/// </summary>
	public IEnumerator FreezeAndKill(float time) {
		if (!crystalFreezer) {
			crystalFreezer = true;
			freezeTime = time;
			iceCubePrefab.SetActive(true);
			SoundsContainer.Instance.enemyHitFreeze.PlayOneShot(SoundsContainer.Instance.enemyHitFreeze.clip);
			yield return new WaitForSeconds(time - 0.3f);
			Kill();
			Soomla.Store.StoreInventory.TakeItem("currency_crystal", ENEMY_CRUSH_PRICE);    
			crystalFreezer = false;			
		}
	}

	public IEnumerator WaitForSeconds(float waitTime) {
		yield return new WaitForSeconds(waitTime);
	}

	public void ShiftBack(float vel) {
		shiftBackVelocity += vel;
	}

	float attackTimer;
	public bool OnTouchingTower(Tower tower) {
		// No attack while being knocked back or while frozen.
		if (shiftBackVelocity <= 0 && freezeTime < 0) {
			// attackTimer limits the attack animation and sound to one every 0.5 s, while damage
			// is still dealt every frame.
			if (attackTimer > 0.5f) {
				if (spriteAnimation) {
					spriteAnimation.Play("Attack");
				}
				attackTimer = 0;
				if (!Game.Instance.gameOver) {
					SoundsContainer.Instance.enemyAttack.PlayOneShot(SoundsContainer.Instance.enemyAttack.clip);					
				}
			}

			touchingTower = true;
			// Scaling by deltaTime makes damage a per-second rate.
			return tower.Hit(damage * Time.deltaTime);
		}
		return false;
	}
}
