/*
 * Comet that takes a random scale and rotation at start and stays still until Fire is called. It
 * then moves diagonally down-left at 1200 units per second and destroys itself below y = -1000.
 */
using UnityEngine;

public class Comet : MonoBehaviour
{
	private bool fired = false;
	private float SPEED = 1200;

	void Start()
	{
		float scale = Random.Range(0.55f, 0.9f);
		transform.localScale = new Vector3(scale, scale, 1.0f);

		transform.localRotation = Quaternion.AngleAxis(Random.Range(-180, 180), Vector3.back);
	}

	void FixedUpdate()
	{
		if (fired)
		{
			transform.position += new Vector3(- SPEED * Time.deltaTime, - SPEED * Time.deltaTime, 0.0f);

			if (transform.position.y < -1000)
			{
				Destroy(gameObject);
			}
		}
	}

	public void Fire()
	{
		fired = true;
	}
}
