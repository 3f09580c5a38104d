/*
 * Damage bullet with the same grow-in, rightward movement and off-board recycling as
 * BulletFreezer. On a hit it plays a sound and spawns its hit particle at the matching
 * particle-camera point. It then returns itself to the pool and deals damage.
 */
using UnityEngine;

public class BulletSimple : Bullet
{
	public float damage;
	public GameObject hitParticle;

	private float rotationTimer;
	private float SPEED = 300;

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
		SoundsContainer.Instance.enemyHitNormal.PlayOneShot(SoundsContainer.Instance.enemyHitNormal.clip);
		Vector3 sourceScreenPoint = Camera.main.WorldToScreenPoint(transform.position - Game.Instance.boardCamera.transform.localPosition);
		Vector3 targetWorldPoint = Game.Instance.particleCamera.ScreenToWorldPoint(sourceScreenPoint);
		CFX_SpawnSystem.GetNextObject(hitParticle).transform.position = targetWorldPoint;
	
		ObjectPool.Recycle(this.gameObject);

		// The enemy's OnHit result is passed straight back, and when it is true the collision loop
		// stops checking further bullets against this enemy.
		return enemy.OnHit(damage, true);
	}
}
