using System.Collections.Generic;
using UnityEngine;

public class WaveScript : MonoBehaviour
{
    public List<Enemy> enemySugars = new List<Enemy>();

    public Transform entryPoint;

    public bool changeBackgroundMusic;
    public BackgroundMusicController.backgroundMusicMode backgroundMusicMode;

    void Awake()
    {
        //Loop through all children of this object and find the enemies.
        for (int i = 0; i < this.transform.childCount; i++)
        {
            // Only direct children of an "EnemiesGroup" child are collected, one level deep.
            if (this.transform.GetChild(i).tag == "EnemiesGroup")
            {
                for (int j = 0; j < this.transform.GetChild(i).childCount; j++)
                {
                    enemySugars.Add(this.transform.GetChild(i).GetChild(j).GetComponent<Enemy>());
                }
                continue;
            }
            else if (LayerMask.LayerToName(this.transform.GetChild(i).gameObject.layer) == "Enemy")
                enemySugars.Add(this.transform.GetChild(i).GetComponent<Enemy>());
        }
    }

    void OnEnable()
    {
        for (int i = 0; i < enemySugars.Count; i++)
        {
            if (enemySugars[i] == null)
            {
                // Step the index back so the element that shifts into slot i is not skipped.
                enemySugars.RemoveAt(i);
                i--;
            }
            else
                enemySugars[i].gameObject.SetActive(true);
        }

        // The music changes each time the wave is enabled, not only the first time.
        if (changeBackgroundMusic)
        {
            BackgroundMusicController.current.changeBackgroundMusicMode(backgroundMusicMode);
        }
        
    }

    //This method checks if any of the enemies in this wave is still alive, 
    //if at least one of them is not dead then we return true otherwise false.
    public bool ShipsStillAlive()
    {
        // An empty wave counts as cleared and returns false.
        for (int i = 0; i < enemySugars.Count; i++)
        {
            if (!enemySugars[i].isDead)
                return true;
        }

        return false;
    }
}
