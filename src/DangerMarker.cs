/*
 * timeToWait seconds after Start, hides the marker and lets each listed enemy start moving.
 */
using System.Collections.Generic;
using UnityEngine;

public class DangerMarker : MonoBehaviour
{

	public float timeToWait;
	public List<EnemyMovement> startingEnemies;
	void Start () 
	{
        Invoke("StartWave", timeToWait);
	}
	
	void StartWave()
    {
        gameObject.SetActive(false);
        foreach(EnemyMovement s in startingEnemies)
        {
            s.AllowMovement();

        }
    }
}
