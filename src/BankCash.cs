using UnityEngine;

/// <summary>
/// Cash dropped by a bank tower: it moves down to destY, flashes, and is earned once
/// Game.BANK_CASH_LIFE_TIME has run out after landing.
/// </summary>
public class BankCash : Cash
{
	private const float FALL_SPEED = 100;

	[HideInInspector]
	public float destY;

	private float lifetime;
	private bool landed;

	public new void Reset()
	{
		base.Reset();
		lifetime = 0;
		timeToDie = 0;
		landed = false;
	}

	void Update()
	{
		lifetime += Time.deltaTime;
		UpdateAnim(lifetime);

		if (!landed)
		{
			Vector3 pos = transform.position;
			pos.y -= FALL_SPEED * Time.deltaTime;
			if (pos.y <= destY)
			{
				pos.y = destY;
				landed = true;
				timeToDie = lifetime + Game.BANK_CASH_LIFE_TIME;
			}
			transform.position = pos;
		}
		else if (lifetime >= timeToDie)
		{
			OnEarn();
		}
	}
}
