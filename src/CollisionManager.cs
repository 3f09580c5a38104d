/*
 * Performs all hit detection by distance on the xy plane, finding tagged objects again every
 * frame. Update handles paid tap attacks and the crystal-crusher drag, then rebuilds the per-frame
 * state. That state covers tower contact lists, the static per-row enemy flags, bullet hits and
 * enemy–tower contact. FixedUpdate separately kills enemies near a comet. Tower.touchingEnemies
 * and enemyOnRow are cleared and refilled here, so they hold current data only after this Update
 * has run in the frame.
 */
using UnityEngine;

public class CollisionManager : MonoBehaviour
{
	private const float BULLET_RADIUS = 25;
	private const float COMET_RADIUS = 70;

	private const float TOWER_RADIUS = 50;
	private const float COIN_RADIUS = 70;

	private const float ENEMY_TAP_RADIUS = 60;
	private const float ENEMY_CRUSH_RADIUS = 40;

	private const int ENEMY_CRUSH_PRICE = 1;

	public GameObject tapEnemyParticle;

	public CrystalCrusher crystalCrusher;
	public GameObject crystalCrusherParticle;
	private GameObject currentCrystalCrusherParticle;

	/// <summary>
	/// Input counts only when the summary, pause, save-me and shop overlays are all closed.
	/// </summary>
	private bool InputIsEnabled()
	{
		return SummaryPanel.Instance.GetState() == SummaryPanel.State.Hidden && !PauseGame.IsPaused()
			&& !SaveMe.Instance.isShowed && !BuyCrystals.Instance.gameObject.activeSelf;
	}

	/// <summary>
	/// One flag per board row, 0 to 5. EnemyOnRow returns false for any row outside that range
	/// instead of indexing out of bounds.
	/// </summary>
	private static bool[] enemyOnRow = new bool[6];

	public static bool EnemyOnRow(int row)
	{
		if (row < 0) return false;
		if (row > 5) return false;
		return enemyOnRow[row];
	}

	// Use this for initialization
	void Start ()
	{
		crystalCrusherParticle.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		GameObject[] bullets = GameObject.FindGameObjectsWithTag("Bullet");
		GameObject[] towers = GameObject.FindGameObjectsWithTag("Tower");

		// Enemy tap
		if (Input.GetMouseButtonDown(0) && InputIsEnabled())
		{
			Vector3 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			if (Game.Instance.POWERUP_TAP_ENEMY_UNLOCKED)
			{
				bool crushedEnemy = false;

				foreach(GameObject enemyGameObject in enemies)
				{
					// Every enemy inside the tap radius is hit, and each one costs the tap price.
					// One tap can therefore strike several enemies while cash lasts, but the crush
					// sound plays only once.
					if (Distance(enemyGameObject.transform.position, touchPos) <= ENEMY_TAP_RADIUS
						&& CashText.Instance.HasCash(Game.POWERUP_TAP_ENEMY_PRICE))
					{
						Vector3 sourceScreenPoint = Input.mousePosition;
						Vector3 targetWorldPoint = Game.Instance.particleCamera.ScreenToWorldPoint(sourceScreenPoint);
					
						GameObject particle = CFX_SpawnSystem.GetNextObject(tapEnemyParticle);
						particle.transform.position = targetWorldPoint;

						// Pay cash
						CashText.Instance.PayCash(Game.POWERUP_TAP_ENEMY_PRICE);

						enemyGameObject.GetComponent<Enemy>().OnHit(Game.POWERUP_TAP_ENEMY_DAMAGE,true);

						crushedEnemy = true;
					}
				}

				if (crushedEnemy)
				{
					SoundsContainer.Instance.enemyCrush.PlayOneShot(SoundsContainer.Instance.enemyCrush.clip);
				}
			}
		}

		if(!InputIsEnabled()){
			crystalCrusher.GetButton().CancelDrag();
		}

		// Crystal crush
		if (crystalCrusher.IsCrushing() && InputIsEnabled())
		{
			Vector3 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector3 sourceScreenPoint = Input.mousePosition;
			Vector3 targetWorldPoint = Game.Instance.particleCamera.ScreenToWorldPoint(sourceScreenPoint);

			// The trail effect is cloned from the inactive template on the first crushing frame
			// and then follows the touch. When crushing stops, the clone is stopped and the
			// reference dropped, so the next crush makes a new clone.
			if (currentCrystalCrusherParticle == null)
			{
				crystalCrusherParticle.transform.position = targetWorldPoint;
				currentCrystalCrusherParticle = (GameObject)Instantiate(crystalCrusherParticle);
				currentCrystalCrusherParticle.SetActive(true);
			}

			currentCrystalCrusherParticle.transform.position = targetWorldPoint;
			bool crushedEnemy = false;

			foreach (GameObject enemyGameObject in enemies)
			{
				if (Distance(enemyGameObject.transform.position, touchPos) <= ENEMY_CRUSH_RADIUS)
				{
					// While at least ENEMY_CRUSH_PRICE crystals remain, each enemy under the touch
					// gets FreezeAndKill(3) started on it. Without enough crystals, the drag is
					// cancelled and the shop opens.
					if (Soomla.Store.StoreInventory.GetItemBalance("currency_crystal") >= ENEMY_CRUSH_PRICE)
					{
						StartCoroutine(enemyGameObject.GetComponent<Enemy>().FreezeAndKill(3));
						CFX_SpawnSystem.GetNextObject(tapEnemyParticle).transform.position = targetWorldPoint;

						crushedEnemy = true;
					}
					else
					{
						crystalCrusher.GetButton().CancelDrag();
						Game.Instance.OpenShop();
					}
				}
			}
		}
		else if (currentCrystalCrusherParticle != null)
		{
			currentCrystalCrusherParticle.GetComponent<ParticleSystem>().Stop();
			currentCrystalCrusherParticle = null;
		}

		// Clear temporary data
		foreach (GameObject towerGameObject in towers)
		{
			towerGameObject.GetComponent<Tower>().touchingEnemies.Clear();
		}

		// The flags are cleared and then set again below from active enemies, so a row is flagged
		// only if an active enemy is on it this frame.
		for (int r = 0; r < 6; ++r)
		{
			enemyOnRow[r] = false;
		}

		// Bullets
		for (int i = 0; i < enemies.Length; ++i)
		{
			GameObject enemyGameObject = enemies[i];
			if (enemyGameObject == null) continue;

			Enemy enemy = enemies[i].GetComponent<Enemy>();
			if (enemy == null) continue;
			if (!enemy.gameObject.activeSelf) continue;

			enemyOnRow[enemy.row] = true;

			for (int j = 0; j < bullets.Length; ++j)
			{
				GameObject bulletGameObject = bullets[j];

				if (bulletGameObject == null) continue;
				if (Distance(enemyGameObject.transform.position, bulletGameObject.transform.position) <= BULLET_RADIUS)
				{
					Bullet bullet = bulletGameObject.GetComponent<Bullet>();
					if (bullet != null)
					{
						// The bullet array is a snapshot taken at the start of the frame, so
						// nulling the slot stops a recycled bullet from hitting a later enemy. A
						// true result from OnHitEnemy ends the bullet checks for this enemy.
						bullets[j] = null;
						if (bullet.OnHitEnemy(enemy))
							break;
					}
				}
			}

			// touchingTower is reset every frame, so OnTouchingTower fires for only the first
			// tower in range, while every tower in range records the enemy. Enemies removed by a
			// bullet this frame skip tower contact.
			enemy.touchingTower = false;
			if (!enemy.gameObject.activeSelf) continue;

			foreach (GameObject towerGameObject in towers)
			{
				if (towerGameObject == null) continue;
				if (Distance(enemyGameObject.transform.position, towerGameObject.transform.position) <= TOWER_RADIUS)
				{
					Tower tower = towerGameObject.GetComponent<Tower>();

					if (tower != null)
					{
						if (!enemy.touchingTower)
						{
							enemy.touchingTower = true;
							enemy.OnTouchingTower(towerGameObject.GetComponent<Tower>());
						}

						towerGameObject.GetComponent<Tower>().touchingEnemies.Add(enemy);
					}

				}
			}
		}
	}

	// Actions
	private void FixedUpdate()
	{
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		GameObject[] comets = GameObject.FindGameObjectsWithTag("Comet");

		for (int i = 0; i < enemies.Length; ++i)
		{
			GameObject enemyGameObject = enemies[i];
			if (enemyGameObject == null) continue;

			Enemy enemy = enemies[i].GetComponent<Enemy>();
			if (enemy == null) continue;
			if (!enemy.gameObject.activeSelf) continue;

			foreach (GameObject cometGameObject in comets)
			{
				if (Distance(enemyGameObject.transform.position, cometGameObject.transform.position) <= COMET_RADIUS)
				{
					enemy.Kill();
					break;
				}
			}
		}
	}

	/// <summary>
	/// z is ignored, so objects on different depth layers still collide. For example, (0,0,5) and
	/// (30,40,-2) are 50 apart.
	/// </summary>
	private float Distance(Vector3 a, Vector3 b)
	{
		a.z = 0;
		b.z = 0;
		return Vector3.Distance(a, b);	
	}
}
