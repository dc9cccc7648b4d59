using UnityEngine;

public class WaypointsManager : MonoBehaviour
{

    //An array with all the waypoints so we simple can access every prefab.
    public static Transform[,] waypoints = new Transform[20, 12];

    // Use this for initialization
    void Awake()
    {
        //Two for loops, one for the X-axis and the Z-axis.
        int j = 0;
        // i covers -5 to 4.5 (20 columns) and m covers -3 to 2.5 (12 rows), matching the array
        // size. Steps of 0.5 are exact in float, so the names stay clean.
        for (float i = -5f; i < 5; i += 0.5f)
        {
            int k = 0;
            for (float m = -3f; m < 3; m += 0.5f)
            {

                //Find the GameObject holding the waypoint prefabs while using the naming convention in Unity.
                Transform wayPrefabs = GameObject.Find("Waypoints").transform;
                // Children are named "x,z", e.g. "-4.5,2.5" or "0,-3". A name with no child stores
                // null.
                waypoints[j, k] = wayPrefabs.Find(i + "," + m);
                
                k++;
            }
            j++;
        }


    }
}
