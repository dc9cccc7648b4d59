using UnityEngine;

/// <summary>
/// Flies the bullet's enemy to an empty enemy position, where the enemy is left and registered.
/// The Bullet beside it moves it along its up axis and releases the enemy when it is pooled.
/// </summary>
public class SpawnBullet : MonoBehaviour
{
	private Transform targetPos;

	// A pooled bullet flies again after its enemy was released, so it keeps an unused copy to
	// bring the next one.
	private GameObject enemyTemplate;

	void Awake()
	{
		enemyTemplate = Instantiate(GetComponent<Bullet>().spawnOnDeathEnemy);
		enemyTemplate.transform.SetParent(transform, false);
	}

	public void SetupSpawnBullet(Transform target)
	{
		targetPos = target;

		Bullet bullet = GetComponent<Bullet>();
		if(bullet.spawnOnDeathEnemy.transform.parent != transform)
		{
			bullet.spawnOnDeathEnemy = Instantiate(enemyTemplate);
			bullet.spawnOnDeathEnemy.transform.SetParent(transform, false);
		}
	}

	void Update()
	{
		Vector3 vectorToTarget = targetPos.position - transform.position;
		float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
		transform.rotation = Quaternion.AngleAxis(angle - 90, Vector3.forward);

		// The same arrival radius as an enemy's hug charge.
		if(vectorToTarget.magnitude < 0.3f)
		{
			Enemy enemy = GetComponent<Bullet>().spawnOnDeathEnemy.GetComponent<Enemy>();
			enemy.transform.position = targetPos.position;
			EnemiesInPositionsController.current.RegisterEnemyToPosition(targetPos, enemy);

			ObjectPool.current.PoolObject(gameObject);
		}
	}
}
