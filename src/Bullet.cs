/*
 * Pooled projectile that returns itself to the pool after lifeTime, moves along its up axis at
 * speed only while the game is playing and, on disable, clears its trail and timers and, for area
 * bullets, damages every Enemy-layer object within its DamageRadius.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
	public int speed = 10;
	public float lifeTime = 1f;
	public int power = 1;
	public TrailRenderer trailRenderer;
	public ParticleSystem partSystem;
	public float partSystemEmitTime;

	public bool disableOnHit;
	public bool isBeam;
	public bool isAOE;
	public DamageRadius damageRadius;
	public bool spawnOnDeath;
	public GameObject spawnOnDeathEnemy;
	void OnEnable()
	{
		Invoke("Die",lifeTime);
		if(partSystem != null)
		{
			Invoke("StopEmitting", partSystemEmitTime);
			// Emission is switched back on at each enable because StopEmitting turned it off
			// during the previous use.
			partSystem.enableEmission = true;
		}
	}

	void Update()
	{
		if(PauseManager.current.isPlaying)
		{
			// Velocity is set every frame, so unpausing restores full speed at once.
			GetComponent<Rigidbody2D>().velocity = transform.up.normalized * speed;
		}
		else
		{
			GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		}
		
	}
	void OnDisable()
	{
		if(isAOE)
		{
			ApplyAOEDamage();
		}
		if(trailRenderer != null)
		{
			trailRenderer.Clear();
		}
		// Cancelling here keeps a pending Die or StopEmitting from firing on a bullet that was
		// pooled early and is then reused.
		CancelInvoke("StopEmitting");
		CancelInvoke("Die");
	}

	/// <summary>
	/// The pool calls this before it deactivates the bullet, since the hierarchy can't change during
	/// the deactivation: the spawned enemy is unparented first so it stays active.
	/// </summary>
	public void ReleaseSpawnOnDeathEnemy()
	{
		if(spawnOnDeath && spawnOnDeathEnemy != null && gameObject.activeInHierarchy)
		{
			spawnOnDeathEnemy.transform.SetParent(null);
			spawnOnDeathEnemy.SetActive(true);
		}
	}

	public void ApplyAOEDamage()
	{
		RaycastHit2D[] damagedEnemies = damageRadius.GetThingsInDamageRadius();

		foreach(RaycastHit2D a in damagedEnemies)
		{
			string objectName = LayerMask.LayerToName(a.transform.gameObject.layer);
			if(objectName == "Enemy")
			{
				// Each enemy hit takes the bullet's power as damage.
				a.transform.GetComponent<Enemy>().GetHit(power);
			}
		}

	}
	void StopEmitting()
	{
		partSystem.enableEmission = false;
	}
	void Die()
	{
		ObjectPool.current.PoolObject(gameObject);
	}
}
