using UnityEngine;

public abstract class Bullet : MonoBehaviour
{
	/// <summary>
	/// Called by CollisionManager when the bullet touches the enemy; true when the enemy died.
	/// </summary>
	public abstract bool OnHitEnemy(Enemy enemy);
}
