/*
 * Singleton area that gives random points inside its BoxCollider2D and, when a Boss-layer collider
 * enters its trigger, makes that object's Miniboss pick a new direction.
 */
using UnityEngine;

public class BossesBounds : MonoBehaviour
{
	public static BossesBounds current;
	public BoxCollider2D bc; 
	public float boundsLengthX;
	public float boundsLengthY;
	void Start()
	{
		current = this;
	}
	public Vector3 GetRandomPointInBossesBounds()
	{
		float xPoint = Random.Range(bc.bounds.min.x, bc.bounds.max.x);
		float yPoint = Random.Range(bc.bounds.min.y, bc.bounds.max.y);

		// z is fixed at 0 whatever the collider's depth.
		Vector3 randomPos = new Vector3(xPoint, yPoint, 0);

		return randomPos;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		string objectName = LayerMask.LayerToName(other.gameObject.layer);

		if(objectName == "Boss")
		{
			Debug.Log(objectName);
			other.GetComponent<Miniboss>().RandomizeDirection();
		}
	}

}
