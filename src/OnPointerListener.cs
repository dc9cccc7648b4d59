/*
 * Listen is public and empty, so calling it does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class OnPointerListener : MonoBehaviour
{
	public void Listen()
	{
	}
}
