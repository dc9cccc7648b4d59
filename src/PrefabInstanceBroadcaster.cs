using UnityEngine;

public class PrefabInstanceBroadcaster : MonoBehaviour {

	void Awake ()
	{
		// FindObjectsOfTypeAll also returns inactive objects and assets, but BakeInstance skips
		// any that are disabled or hidden.
		PrefabInstance[] allObjects = (PrefabInstance[])Resources.FindObjectsOfTypeAll(typeof(PrefabInstance));
		foreach(PrefabInstance pi in allObjects){
			pi.Bake ();
		}

	}

}
