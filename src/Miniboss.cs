/*
 * Moves a boss toward a random point inside its bounds while the game is playing and picks a new
 * point on arrival, adding this to the base Boss start and update.
 */
using UnityEngine;

public class Miniboss : Boss 
{
	public BossesBounds myBossBounds;
	
	public bool isBoss;
	public Vector3 movePos;

	// Use this for initialization
	void Start ()
	{
		base.Start();

		RandomizeDirection();
	}
	
	// Update is called once per frame
	void Update ()
	{
		base.Update();

		if(PauseManager.current.isPlaying)
		{
			Move();
		}
	}

	public void RandomizeDirection()
	{
		movePos = myBossBounds.GetRandomPointInBossesBounds();
	}

	private void Move()
	{
		// Within 0.03 units counts as arrived.
		if(Vector3.Distance(transform.position, movePos) > 0.03)
		{
			Vector3 v = movePos - transform.position;
			v.Normalize();
		
			transform.Translate(v.x * speed * Time.deltaTime, v.y * speed * Time.deltaTime, 0);
		
		} else 
		{
			RandomizeDirection();
		}
	}
}
