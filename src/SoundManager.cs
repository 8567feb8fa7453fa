/*
 * Lazily builds one looping background-music audio object on first access to Instance, and exposes
 * mute, clip switching and playback control over it. The object is kept across scene loads, so
 * mute state and the playing clip carry from level to level.
 */
using System;
using UnityEngine;

public class SoundManager
{
	private static SoundManager instance;
	private readonly GameObject backgroundSound;

	private SoundManager()
	{
		backgroundSound = new GameObject("BackgroundSound");
		backgroundSound.transform.position = Vector3.zero;
		backgroundSound.AddComponent(typeof(AudioSource));
		backgroundSound.audio.loop = true;
		backgroundSound.audio.playOnAwake = true;
		backgroundSound.audio.volume = .5f;
		// panLevel 0 makes the source play as 2D sound, unaffected by where the listener is.
		backgroundSound.audio.panLevel = 0;
		backgroundSound.audio.pan = 0;
		UnityEngine.Object.DontDestroyOnLoad(backgroundSound);
	}

	public static SoundManager Instance
	{
		get {
			if (instance == null) {
				instance = new SoundManager();
			}
			return instance;
		}
	}

	public bool Mute
	{
		get {
			return backgroundSound.audio.mute;
		}
		set {
			backgroundSound.audio.mute = value;
		}
	}

	public void SetBackgroundClip(string name)
	{
		// name is a path under a Resources folder.
		SetBackgroundClip((AudioClip)Resources.Load(name, typeof(AudioClip)));
	}
	
	public void SetBackgroundClip(AudioClip clip)
	{
		// A clip with the same name as the current one is ignored, so asking again for the music
		// already playing doesn't restart it.
		if ((backgroundSound.audio.clip == null) || (backgroundSound.audio.clip.name != clip.name)) {
			backgroundSound.audio.Stop();
			backgroundSound.audio.clip = clip;
			backgroundSound.audio.Play();
		}
	}

	public void StopBackgroundSound()
	{
		backgroundSound.audio.Stop();
	}

	public void PauseBackgroundSound()
	{
		backgroundSound.audio.Pause();
	}

	public void PlayBackgroundSound()
	{
		backgroundSound.audio.Play();
	}
}
