/*
 * Fades a UI canvas group to 0.3 alpha while any collider outside the "Engine" layer overlaps this
 * object's box area, and restores full alpha otherwise, checking every 0.3 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIModifier : MonoBehaviour
{
	public CanvasGroup canvasGroup;
	private BoxCollider2D bc;
	public List<Collider2D> collidersInRange;

	private void Start ()
	{
		bc = GetComponent<BoxCollider2D> ();
		InvokeRepeating ("StartCheckingForCollision", 0.3f, 0.3f);
	}

	private void StartCheckingForCollision ()
	{
		// Corners use position plus or minus half the box size, so position (0,0) with size (4,2)
		// gives (2,1) and (-2,-1).
		Vector2 topRight = new Vector2 (transform.position.x + bc.size.x / 2f, transform.position.y + bc.size.y / 2f);
		Vector2 bottomLeft = new Vector2 (transform.position.x - bc.size.x / 2f, transform.position.y - bc.size.y / 2f);
		Collider2D[] overlapping = Physics2D.OverlapAreaAll (topRight, bottomLeft);
		for (int i = 0; i < overlapping.Length; i++)
		{
			string layerName = LayerMask.LayerToName (overlapping [i].gameObject.layer);
			if (layerName != "Engine")
			{
				canvasGroup.alpha = 0.3f;
				return;
			}
		}
		canvasGroup.alpha = 1f;
	}
}
