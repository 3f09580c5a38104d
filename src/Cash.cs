/*
 * Cash pickup. Reset hides the flash and shows the sprite fully. UpdateAnim pulses the flash after
 * timeToDie, and OnEarn spawns a tap effect, credits value to CashText and returns the pickup to
 * the pool.
 */
using UnityEngine;

public class Cash : MonoBehaviour
{
	private const float FLASH_TIME = 0.5f;
	private const float FADEOUT_TIME = 0.3f;

	public GameObject tapParticle;

	public PackedSprite flash;
	public PackedSprite sprite;

	[HideInInspector]
	public int value;

	protected float timeToDie;

	protected void Reset ()
	{
		flash.SetColor(new Color(1.0f, 1.0f, 1.0f, 0.0f));
		sprite.SetColor(new Color(1.0f, 1.0f, 1.0f, 1.0f));
	}

	protected void UpdateAnim (float lifetime)
	{
		float tempAlpha = 0.0f;

		if (lifetime - timeToDie < FLASH_TIME)
		{
			// t runs from 0 to 1 over FLASH_TIME, so the alpha rises from 0 to 1 at 0.25 s and
			// falls back to 0. Negative sine values are clamped to 0.
			float t = (lifetime - timeToDie) / FLASH_TIME;
			tempAlpha = Mathf.Sin(t * Mathf.PI);
			if (tempAlpha < 0.0f)
				tempAlpha = 0.0f;
			flash.SetColor(new Color(1.0f, 1.0f, 1.0f, tempAlpha));
		}
	}

	public void OnEarn()
	{
		Vector3 sourceScreenPoint = Camera.main.WorldToScreenPoint(transform.position - Game.Instance.boardCamera.transform.localPosition);
		Vector3 targetWorldPoint = Game.Instance.particleCamera.ScreenToWorldPoint(sourceScreenPoint);
	
		GameObject particle = CFX_SpawnSystem.GetNextObject(tapParticle);
		particle.transform.position = targetWorldPoint;

		CashText.Instance.AddCash(value);
	
		ObjectPool.Recycle(this.gameObject);
	
	}
}
