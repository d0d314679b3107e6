/*
 * Plays the scene music on this object's AudioSource and rescales its volume every frame by the
 * game's music volume setting. Awake records the starting clip and volume as the default.
 * PlayAnotherSong swaps in another clip with its own base volume, and ResumeDefaultSong restores
 * the recorded pair.
 */
using UnityEngine;

public class MusicVolumeController : MonoBehaviour
{
	private AudioClip defaultSong;
	private float originalVolume = 1.0f;
	private float otherClipVolume = 1.0f;

	private static MusicVolumeController _current;

	public static MusicVolumeController Current
	{
		get
		{
			return _current;
		}
	}

	private void Awake()
	{
		if (audio)
		{
			defaultSong = audio.clip;
			originalVolume = audio.volume;
			audio.ignoreListenerVolume = true;
			if (!LoadingScreen.Singleton.enabled)
				audio.Play();
		}
		_current = this;
	}
	
	private void OnDestroy()
	{
		_current = null;
	}
	
	private void Update()
	{
		// The base volume depends on which clip is loaded. For example, a default volume of 0.8
		// with music volume 0.5 plays at 0.4.
		if (audio.clip == defaultSong)
		{
			audio.volume = originalVolume * Game.Singleton.musicVolume;
		}
		else
		{
			audio.volume = otherClipVolume * Game.Singleton.musicVolume;
		}
	}
	
	public void Pause()
	{
		if (audio)
			audio.Pause();
	}

	public void Play()
	{
		if (audio && !audio.isPlaying)
			audio.Play ();
	}

	public void Stop()
	{
		if (audio)
			audio.Stop ();
	}

	public void PlayAnotherSong(AudioClip clip, float volume = 1.0f)
	{
		otherClipVolume = volume;
		if (audio)
		{
			audio.clip = clip;
			audio.ignoreListenerVolume = true;
			audio.volume = otherClipVolume * Game.Singleton.musicVolume;
			audio.Play ();
		}
	}

	public void ResumeDefaultSong()
	{
		if (audio)
		{
			audio.clip = defaultSong;
			audio.ignoreListenerVolume = true;
			audio.volume = originalVolume * Game.Singleton.musicVolume;
			audio.Play ();
		}
	}
}
