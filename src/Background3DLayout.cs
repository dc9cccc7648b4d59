/*
 * Moves every plate along its local y each frame and, once it is at or below yEnd, puts it back at
 * yStart and redraws it.
 */
using UnityEngine;

public class Background3DLayout : MonoBehaviour
{
	public BackgroundPlate[] backgrounds = new BackgroundPlate[0];
	public float backgroundsZPos;
	public float scrollSpeed;
	public float yStart;
	public float yMid;
	public float yEnd;

	void Update ()
	{
		foreach(BackgroundPlate b in backgrounds)
		{
			// Down times -1 is up, so a negative scrollSpeed is what carries plates toward yEnd.
			b.transform.Translate(Vector3.down * scrollSpeed * -1 * Time.deltaTime);

			// if it reached the end of the screen
			if(b.transform.position.y <= yEnd)
			{
				b.transform.position = new Vector3 (0, yStart, backgroundsZPos);

				b.RedrawBackgroundPlate();
			}

		}
	}
}
