/*
 * Walks the object through the path's line points in order, one target at a time, and stays at the
 * last point.
 */
using UnityEngine;
using Mr1;

public class PathFollowerPlus : MonoBehaviour
{
	public PathData path;
	public int currPosition;

	public float speed;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		MoveToNextPathPosition();
	}

	private void MoveToNextPathPosition()
	{
		// A squared distance above 0.1 means about 0.32 units; speed is divided by 10, so a speed
		// of 20 moves 2 units per second.
		if((transform.position - path.linePoints[currPosition]).sqrMagnitude > 0.1f)
		{
			transform.position = Vector3.MoveTowards(transform.position, path.linePoints[currPosition], 
				(speed / 10) * Time.deltaTime);
		
		} else if(currPosition < path.linePoints.Count - 1)
		{
			currPosition ++;
			Debug.Log("currPosition = " + currPosition);
		}
	}
}
