using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Wanders between random points inside its bounds. Every loadingTimeMax seconds it fires spawn
/// bullets, each aimed at a different empty enemy position.
/// </summary>
public class MegaBoss : Boss 
{
	public float loadingTimeMax;
	private float loadingTimeLeft;

	public float delayBetweenShots;

	public List<Transform> shotPositions;
	public List<GameObject> bullets;

	public Animator animator;

	public BossesBounds myBossBounds;
	
	private Vector3 movePos;

	// Use this for initialization
	void Start ()
	{
		base.Start();

		RandomizeMovementDirection();
		loadingTimeLeft = loadingTimeMax;		
	}
	
	// Update is called once per frame
	void Update ()
	{
		base.Update();

		if(PauseManager.current.isPlaying)
		{
			Move();
			Attack();
		}
	}

	private void RandomizeMovementDirection()
	{
		movePos = myBossBounds.GetRandomPointInBossesBounds();
	}

	private void Move()
	{
		// Within 0.03 units the target counts as reached, and a new random point is picked.
		if(Vector3.Distance(transform.position, movePos) > 0.03)
		{
			Vector3 v = movePos - transform.position;
			v.Normalize();
		
			transform.Translate(v.x * speed * Time.deltaTime, v.y * speed * Time.deltaTime, 0);
		
		} else 
		{
			RandomizeMovementDirection();
		}
	}

	private void Attack()
	{
		// The first volley comes only after a full loadingTimeMax, and the timer restarts after
		// each volley.
		if(loadingTimeLeft > 0)
		{
			loadingTimeLeft -= Time.deltaTime;
			return;
		}

		StartShooting();
		loadingTimeLeft = loadingTimeMax;
	}

	private void StartShooting()
	{
		EnemiesInPositionsController.current.CleanDeadEnemiesFromPositions();

		//The number of shots decides at random from 1 and the size of the
		//shot positions list
		int shotsToMake = Random.Range(1, shotPositions.Count + 1);
		Debug.Log("Starting a shooting session with: " + shotsToMake);

		//Saves for a moment the settings of shooting
		List<TempSpawnBullet> tempSpawnBullets = new List<TempSpawnBullet>();

		//Gets a list of the empty postions in the enemies in positions list
		List<Transform> emptyEnemyPositions = EnemiesInPositionsController.current.GetEmptyPositions();

		for(int i = 0; i < shotsToMake; ++i)
		{	
			//Keeps the bullet random taken
			int bulletIndex = Random.Range(0, bullets.Count);
			int shotPosIndex = Random.Range(0, shotPositions.Count);

			// Stops early once every empty position has a target, so a volley can hold fewer shots
			// than shotsToMake.
			if(emptyEnemyPositions.Count <= 0)
			{
				break;
			}

			int targetPosIndex = Random.Range(0, emptyEnemyPositions.Count);

			//We are removing the target pos so it is marked as not free anymore.
			Transform targetPos = emptyEnemyPositions[targetPosIndex];
			// Removing the position ensures no two shots in one volley target the same spot.
			emptyEnemyPositions.RemoveAt(targetPosIndex);

			TempSpawnBullet tsb = new TempSpawnBullet()
			{
				bullet = bullets[bulletIndex],
				shotPos = shotPositions[shotPosIndex],
				targetPos = targetPos
			};

			tempSpawnBullets.Add(tsb);
		}

		// A volley that found no empty positions neither shoots nor plays the attack animation.
		if(tempSpawnBullets.Count > 0)
		{
			StartCoroutine("Shoot", tempSpawnBullets);
			animator.SetTrigger("Attack");
		}
	}

	/// <summary>
	/// Serves the basic shooting in this boss type.
	/// </summary>
	private IEnumerator Shoot(List<TempSpawnBullet> bs)
	{
		// The do-while runs at least once, which relies on the caller passing a non-empty list.
		do 
		{
			GameObject eb = bs[0].bullet;

			GameObject obj = ObjectPool.current.GetObject(eb);
			obj.transform.position = bs[0].shotPos.position;

			// Parenting to the shot position makes the bullet follow the boss while it moves.
			obj.transform.SetParent(bs[0].shotPos);

			// The target is set while the bullet is still inactive, before SetActive turns it on.
			obj.GetComponent<SpawnBullet>().SetupSpawnBullet(bs[0].targetPos);	
			
			obj.SetActive(true);

			//Removes the called spawn bullet from the list
			bs.RemoveAt(0);

			// Shots in a volley are spaced delayBetweenShots apart.
			yield return new WaitForSeconds(delayBetweenShots);
	
		} while(bs.Count > 0);

		StopCoroutine("Shoot");
	}

	protected class TempSpawnBullet
	{
		public GameObject bullet;
		public Transform shotPos;
		public Transform targetPos;
	}
}
