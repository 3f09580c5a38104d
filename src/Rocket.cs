/*
 * A pooled bullet that flies right at a fixed speed. On hitting an enemy it deals splash damage:
 * full damage to the struck enemy and a tenth to every other "Enemy"-tagged object within
 * distance. It then spawns a hit effect through the particle camera and returns itself to the
 * pool.
 */
using UnityEngine;

public class Rocket : Bullet
{
    float SPEED = 300;
    [HideInInspector] public float distance = 0;
    public float damage = 0;

    public GameObject powPrefab;
    public GameObject particlePrefab;
    public GameObject hitParticlePrefab;

    public void Init()
    {
        // Cancels tweens left over from a previous pooled use, then grows the rocket from zero
        // scale over half a second.
        LeanTween.cancel(gameObject);
        transform.localScale = new Vector3(0, 0, 0);
        LeanTween.scale(gameObject, Vector3.one, 0.5f);
    }

    void FixedUpdate()
    {
        transform.position += new Vector3(SPEED * Time.deltaTime, 0, 0);

        // Beyond x = 1000 the rocket returns to the pool instead of being destroyed.
        if (transform.position.x > 1000)
        {
            ObjectPool.Recycle(gameObject);
        }
    }

    public override bool OnHitEnemy(Enemy enemy)
    {
        SoundsContainer.Instance.enemyHitRocket.PlayOneShot(SoundsContainer.Instance.enemyHitRocket.clip);
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        Vector2 bulletPosition = new Vector2(transform.position.x, transform.position.y);
        bool isDead = false;
        foreach (GameObject enemyGo in enemies)
        {
            Enemy currentEnemy = enemyGo.GetComponent<Enemy>();
            Vector2 enemyPosition = new Vector2(currentEnemy.transform.position.x, currentEnemy.transform.position.y);
            if (Vector2.Distance(
                    bulletPosition,
                    enemyPosition) <= distance)
            {
                // The result is true only when the directly hit enemy is within distance and its
                // OnHit returns true; a splash kill does not count. For example, damage 50 gives
                // 50 to the target and 5 to each neighbour.
                if (currentEnemy.OnHit(enemy == currentEnemy ? damage : damage / 10, true))
                    if (enemy == currentEnemy)
                        isDead = true;
            }
        }

        GameObject go = CFX_SpawnSystem.GetNextObject(hitParticlePrefab, true);
        // Converts the world position, offset by the board camera's local position, to screen
        // space and back through the particle camera, so the effect lines up on screen.
        Vector3 bulletScreenPoint = Camera.main.WorldToScreenPoint(transform.position - Game.Instance.boardCamera.transform.localPosition);
        Vector3 particlePos = Game.Instance.particleCamera.ScreenToWorldPoint(bulletScreenPoint);
        go.transform.position = particlePos;

        ObjectPool.Recycle(gameObject);
        return isDead;
    }
}
