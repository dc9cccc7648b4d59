/*
 * Holds one scene-wide pause state: PauseUnpauseGame stores it, notifies every registered
 * listener, then sets Time.timeScale to 0 or 1.
 */
using UnityEngine;

public class PauseManager : MonoBehaviour {

	public static PauseManager current;
	public bool isPlaying { get; private set; }
	public System.Action<bool> pauseGameCallback;
	// Use this for initialization
	void Awake () {
		if(current == null)
		{
			current = this;
		}
		else{
			Debug.LogError("More than one PauseManager in scene!");
		}
	}
	
	public void pauseGameCallbackRegister(System.Action<bool> a)
	{
		pauseGameCallback += a;
	}

	public void PauseUnpauseGame(bool isPause)
	{
		// isPlaying is false until the first call, because the property defaults to false.
		isPlaying = !isPause;

		if(pauseGameCallback != null)
		{
			pauseGameCallback(isPause);
		}
		if(isPause)
		{
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}
	}
}
