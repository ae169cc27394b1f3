/*
 * Keeps a single menu music player alive across scene loads: the first instance to Awake registers
 * itself and survives, and later copies destroy their own object. The fade coroutine raises the
 * volume toward MaxBackgroundMusicVolume.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class JukeboxScript : MonoBehaviour
{
	public static JukeboxScript GetInstance()
	{
		return instance;
	}

	public virtual void Awake()
	{
		if (instance != null && instance != this)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		else
		{
			instance = this;
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
			MaxBackgroundMusicVolume = 0.2f;
		}
	}

	public virtual void Play()
	{
		if (!AudioSourceMenuBackgroundMusic.isPlaying)
		{
			AudioSourceMenuBackgroundMusic.Play();
		}
	}

	public virtual void Pause()
	{
		AudioSourceMenuBackgroundMusic.Pause();
	}

	public virtual IEnumerator FadeMenuBackgroundMusicIn()
	{
		float currentBackgroundMusicVolume = instance.AudioSourceMenuBackgroundMusic.volume;
		float maxVolume = MaxBackgroundMusicVolume;
		float fadeSpeed = 0.001f;
		// Raises the volume by 0.001 per frame. The loop ends on the actual volume, not on i, so
		// going from 0 to 0.2 takes about 200 frames.
		for (float i = currentBackgroundMusicVolume; instance.AudioSourceMenuBackgroundMusic.volume < maxVolume; i += fadeSpeed)
		{
			instance.AudioSourceMenuBackgroundMusic.volume = i;
			yield return null;
		}
	}

	public virtual void Main()
	{
	}

	[NonSerialized]
	public static JukeboxScript instance;

	public float MaxBackgroundMusicVolume;

	public AudioSource AudioSourceMenuBackgroundMusic;
}
