/*
 * Picks random drops by weight. Each frame Update rewrites the weights of five named pickup groups
 * from the player's state. GetDrop and GetShardsDrop walk a running sum of weights to choose a
 * group or a shard count; boss drops give null or an empty list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PickupsManager : MonoBehaviour {

	public static PickupsManager current;

	public List<GameObject> shardsPrefabs;


	public List<ShardsWieghtedList> shardsWieghtedList;

	public List<Pickup> pickups;

	public float baseNone;
	public float baseMinigun;
	public float baseLaser;
	public float baseCannon;
	public float baseSpeed;
	public float baseExtraLife;
	public float baseHealth;
	// Use this for initialization
	void Awake () {
	
		current = this;
	}

	void Start()
	{

		shardsWieghtedList = shardsWieghtedList.OrderBy(x => x.wieght).ToList();

	}
	// Update is called once per frame
	void Update () {
	
		// Bonuses are +20 to None while the weapon level is 0, +2 to the group whose name matches
		// the current weapon, and +4 to Health at 1 HP.
		pickups.Find (x => x.name == "None").wieght = baseNone + ModeWeaponLevelOne ();
		
		pickups.Find (x => x.name == "Minigun").wieght = baseMinigun + ModeCurrentWeapon ("Minigun");
		
		pickups.Find (x => x.name == "Cannon").wieght = baseCannon+ ModeCurrentWeapon ("Cannon");

		pickups.Find (x => x.name == "Laser").wieght = baseLaser + ModeCurrentWeapon ("Laser");

		pickups.Find (x => x.name == "Health").wieght = baseHealth + ModeLowHealth();
	}

	public GameObject GetDrop(bool isBoss)
	{
		if(!isBoss)
		{
			float totalWeight = 0;
			foreach(Pickup p in pickups)
			{
				totalWeight+=p.wieght;
			}
			// Worked roll: weights None 20, Minigun 5 and Health 4 give a total of 29. Sorted
			// ascending, the running sums are 4, 9 and 29, so a roll of 7 picks Minigun, then one
			// of its prefabs at random.
			pickups = pickups.OrderBy(x => x.wieght).ToList();
			float random = Random.Range(0,totalWeight);

			float tmpWieght = 0;
			for (int i = 0; i < pickups.Count; i++)
			{
				tmpWieght += pickups[i].wieght;
				if(random < tmpWieght)
				{
					int roll = Random.Range(0,pickups[i].pickup.Length);
					return pickups[i].pickup[roll];

				}
				
			}
		}
		// Reached for bosses, or when the roll is below no running sum.
		return null;
	}

	public List<GameObject> GetShardsDrop(bool isBoss)
	{
		List<GameObject> ret = new List<GameObject>();

		int amount=0;


		if(!isBoss)
		{
			float totalWeight = 0;
			foreach(ShardsWieghtedList wList in shardsWieghtedList)
			{
				totalWeight+=wList.wieght;
			}
			float random = Random.Range(0,totalWeight);


			float tmpWieght = 0;
			for (int i = 0; i < shardsWieghtedList.Count; i++)
			{
				tmpWieght += shardsWieghtedList[i].wieght;
				
				if(random < tmpWieght)
				{
					amount = shardsWieghtedList[i].amount;
					break;
				}

				
				
			}
		}

		// Prefabs are drawn uniformly with repeats; amount stays 0 for bosses, which gives an
		// empty list.
		for(int i =0; i<amount; i++)
		{
			int r = Random.Range(0,shardsPrefabs.Count);

			ret.Add(shardsPrefabs[r]);

		}

		return ret;
	}

	float ModeWeaponLevelOne()
	{
		if(Player.current.weaponLevel == 0 ){return (20);}
		return 0;
	}


	float ModeLowHealth()
	{
		if(Player.current.currentHP == 1){ return 4;}
		return 0;
	}

	float ModeCurrentWeapon(string w)
	{
		if(Player.current.weapon.weaponType.ToString() == w) {return(2);}
		return 0;
	}

	//---------------


	[System.Serializable]
	public class ShardsWieghtedList
	{
		public int amount;
		public float wieght;
	}

	[System.Serializable]
	public class Pickup {
		public string name;
		public float wieght;
		public GameObject[] pickup;
	}
}
