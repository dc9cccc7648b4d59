/*
 * A static over-button flag, set through PointerIsoverButton and copied each frame into an
 * instance field the Inspector can show.
 */
using UnityEngine;

public class PointerController : MonoBehaviour {
	
	public static bool isPointerOverButton;
	public bool isPointerOverButtonShow;
	public void PointerIsoverButton(bool isIt)
	{
		isPointerOverButton = isIt;
	}


	// Update is called once per frame
	void Update () {
		isPointerOverButtonShow = isPointerOverButton;
	}
}
