/*
 * Logs the world and local position of the given GameObject when onClick is called.
 */
using UnityEngine;

public class test : MonoBehaviour {

	public test()
    {
        
    }
    
    public void onClick(GameObject go)
    {

        Debug.Log("transform.position = " + go.transform.position + "");
        Debug.Log("transform.localposition = " + go.transform.localPosition + "");
    }
}
