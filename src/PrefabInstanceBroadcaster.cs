using UnityEngine;

public class PrefabInstanceBroadcaster : MonoBehaviour {

	void Awake ()
	{
		// FindObjectsOfTypeAll also returns inactive objects and assets, which are skipped here;
		// BakeInstance skips any that are disabled or hidden.
		PrefabInstance[] allObjects = (PrefabInstance[])Resources.FindObjectsOfTypeAll(typeof(PrefabInstance));
		foreach(PrefabInstance pi in allObjects){
			if(!pi.gameObject.activeInHierarchy)
				continue;
			pi.Bake ();
		}

	}

}
