/*
 * Freezing projectile that grows in from zero scale when Init runs and moves right every physics
 * step. When it has gone past x = 1000 it is returned to the pool. On a hit it spawns an effect,
 * freezes the enemy for freezeTime (3.0 s when upgraded, otherwise 1.2 s), recycles itself and
 * plays a sound.
 */
using UnityEngine;

public class BulletFreezer : Bullet
{
	public bool upgraded;

	public GameObject particlePrefab;
	public GameObject hitParticlePrefab;

	private float SPEED = 300;

	public float freezeTime
	{
		get
		{
			if (upgraded)
			{
				return 3.0f;
			}
			else
			{
				return 1.2f;
			}
		}
	}

	public void Init()
	{
		LeanTween.cancel(this.gameObject);
		transform.localScale = new Vector3(0, 0, 0);
		LeanTween.scale(this.gameObject, Vector3.one, 0.5f);
	}

	private void FixedUpdate()
	{
		transform.position += new Vector3(SPEED * Time.deltaTime, 0.0f, 0.0f);

		if (transform.position.x > 1000)
		{
			ObjectPool.Recycle(gameObject);
		}
	}

	public override bool OnHitEnemy(Enemy enemy)
	{
		GameObject go = CFX_SpawnSystem.GetNextObject(hitParticlePrefab);
		// The bullet's board position is shifted by the board camera's offset, projected to the
		// screen by the main camera, and then projected back through the particle camera, so the
		// effect appears at the same spot on screen.
		Vector3 sourceScreenPoint = Camera.main.WorldToScreenPoint(transform.position - Game.Instance.boardCamera.transform.localPosition);
		Vector3 targetWorldPoint = Game.Instance.particleCamera.ScreenToWorldPoint(sourceScreenPoint);
		go.transform.position = targetWorldPoint;

		enemy.Freeze(freezeTime);
	
		ObjectPool.Recycle(this.gameObject);

		SoundsContainer.Instance.enemyHitFreeze.PlayOneShot(SoundsContainer.Instance.enemyHitFreeze.clip);
		// Returning false lets the collision loop keep testing other bullets against this enemy,
		// because only a true result breaks that loop.
		return false;
	}
}
