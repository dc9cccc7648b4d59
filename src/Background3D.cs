/*
 * Fills each tile anchor with a prefab chosen by weighted random choice: a group is picked in
 * proportion to its weight, then one of its prefabs uniformly. Awake sums the weights before Start
 * draws, and each redraw destroys the tiles it placed before.
 */
using System.Collections.Generic;
using UnityEngine;

public class Background3D : MonoBehaviour
{
	[System.Serializable]
	public class BackgroundTileGroup
	{	
		public string name;
		public GameObject[] tilePrefabs;
		public float wieght;	
	}



	float totalWieghts;
	public List<BackgroundTileGroup> backgroundTiles;
	[SerializeField] Transform[] tiles;
	List<GameObject> placedTiles = new List<GameObject>();
	void Awake () 
	{
		totalWieghts = 0;
		foreach(BackgroundTileGroup b in backgroundTiles)
		{
			totalWieghts += b.wieght;
		}
	}

	void Start () 
	{
		RedrawBackground3D();
	}

	public void RedrawBackground3D()
	{
		for(int i=0;i<placedTiles.Count;i++)
		{
			Destroy(placedTiles[i]);
		}
		placedTiles.Clear();
		
		for(int i=0; i<tiles.Length;i++)
		{
			// Example: weights 3 and 1 give a roll in [0,4); a roll of 3.2 is not under the first
			// running total 3 but is under 4, so the second group is used.
			float theDice = Random.Range(0, totalWieghts);
			
			float weightCount = 0;
			for(int j=0;j<backgroundTiles.Count;j++)
			{
				weightCount += backgroundTiles[j].wieght;

				// Strict less-than gives each group the range from the previous running total up
				// to its own, so a zero-weight group is never chosen.
				if(theDice < weightCount)
				{
					int tileIndex = Random.Range(0, backgroundTiles[j].tilePrefabs.Length);
					GameObject instance = Instantiate(backgroundTiles[j].tilePrefabs[tileIndex], tiles[i].position, Quaternion.identity);
					instance.transform.SetParent(transform);
					placedTiles.Add(instance);
					break;
				}
			}
		}
		
	}
}
