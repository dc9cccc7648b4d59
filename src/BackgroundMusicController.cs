/*
 * Singleton that plays the clip assigned to a music mode after a 1.5 second delay, or pauses
 * playback for SILENCE so ResumeBackgroundMusic can continue the paused clip.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundMusicController : MonoBehaviour
{
	public enum backgroundMusicMode{NORMAL=0,BOSS=1,SILENCE=2};

	[System.Serializable]
	public class BackgroundMusicTrack
	{
		public backgroundMusicMode mode;
		public AudioClip track;

	}

	public static BackgroundMusicController current;
	AudioSource audioSource;
	public List<BackgroundMusicTrack> backgroundMusicTracks;
	void Awake () 
	{
		current = this;
		audioSource = GetComponent<AudioSource>();
	}

	public void changeBackgroundMusicMode(backgroundMusicMode mode)
	{
		if(mode == backgroundMusicMode.SILENCE)
		{
			audioSource.Pause();
			return;
		}
		
		// Find returns null when no entry has this mode, so each non-silent mode needs a track in
		// the list.
		AudioClip bgm = backgroundMusicTracks.Find(x => x.mode == mode).track;
			
		audioSource.clip = bgm;
		audioSource.PlayDelayed(1.5f);
	}
	public void ResumeBackgroundMusic()
	{
		audioSource.UnPause();
	}
}
