/*
 * Treats a boss as the sum of its child Enemy parts: Start takes one Enemy per direct child,
 * totals their currentHP and registers with the boss health bar. Each unpaused frame recomputes
 * the total, and at zero or below awards points, spawns any pooled drop and an explosion, then
 * deactivates itself and hides the bar.
 */
using System.Collections.Generic;
using UnityEngine;

public class Boss : MonoBehaviour
{
	public string bossName;
	public float speed;
	
	public int hp;
	public int maxHp;
	public int point;
	public GameObject explosion;

	public List<Enemy> components = new List<Enemy>();

	protected void Start()
	{
		components.Clear();
		for(int i=0;i<transform.childCount;i++)
		{
			components.Add(transform.GetChild(i).GetComponent<Enemy>());
		}
		SetHealth();
		// maxHp is the first total, so the health bar's 100% is the parts' combined HP at Start.
		maxHp = hp;

		BossHealthbar.current.TurnOn(this);
	}

	protected void Update() 
	{
		if(PauseManager.current.isPlaying)
		{
			SetHealth();
			if(hp <= 0)
			{
				Die();
			}
		}
	}
	void SetHealth()
	{
		hp = 0;
		foreach(Enemy e in components)
		{
			hp += e.currentHP;
		}
	}

	protected void Die()
	{
		Manager.current.AddPoint(point, Manager.PointsMakers.Kill);
		GameObject drop = PickupsManager.current.GetDrop(true);
		if(drop != null)
		{
			GameObject d = ObjectPool.current.GetObject(drop);
			d.transform.position = transform.position;
			d.SetActive(true);
		}

		Explode();
		gameObject.SetActive(false);

		BossHealthbar.current.TurnOff();
	}
	void Explode()
	{
		GameObject explosionObject = ObjectPool.current.GetObject(explosion);
		explosionObject.transform.position = transform.position;
		explosionObject.transform.rotation = transform.rotation;

		explosionObject.SetActive(true);
	}

}
