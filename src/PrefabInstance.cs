using UnityEngine;


[ExecuteInEditMode]
public class PrefabInstance : MonoBehaviour {
	public GameObject prefab;

	public void Bake ()
	{
		BakeInstance (this);

	}
	public void BakeInstance(PrefabInstance pi)
	{
		if (pi.prefab == null)
			return;
		if (pi.enabled == false)
			return;
		// Objects hidden in the hierarchy are skipped, as are disabled or prefab-less instances.
		if (pi.transform.hideFlags == HideFlags.HideInHierarchy)
			return;


		// Disabled first so a second Bake call on the same instance returns early.
		pi.enabled = false;
		// create gameobject of the prefab
		GameObject go = Instantiate (pi.prefab, transform.position, Quaternion.identity);


		// save scale
		Vector3 scale = go.transform.localScale;
		// parent new instance on old instance
		go.transform.parent = pi.transform;
		// reset positions to the parent's
		go.transform.localPosition = Vector3.zero;
		// restore the saved scale
		go.transform.localScale = scale;

		// disconnect from prefab
		pi.prefab = null;


		// The new object is moved up to this object's parent before this object is destroyed, so
		// it survives the Destroy.
		go.transform.SetParent(this.transform.parent);

		// destroy self
		Destroy (this.gameObject);
	}
}
