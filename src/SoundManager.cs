/*
 * Plays sounds through a pool of eight one-shot audio sources and one looping music source, all
 * created on first use and kept across scene loads. Every method except IsSoundEnabled runs
 * CheckInitialized first, so any of them can be the first call. Mute state lives in one static
 * flag, applied to each source at creation and again whenever EnableSound changes it.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class SoundManager : MonoBehaviour
{
	private static int MaxSounds = 8;

	private static bool isSoundEnabled = true;

	private static bool isInitiliazed;

	private static AudioSource[] audioSources;

	private static AudioSource musicSource;

	public static void Initialize()
	{
		CheckInitialized();
	}

	public static void EnableSound(bool enable)
	{
		CheckInitialized();
		// A call with the current setting does nothing.
		if (enable != isSoundEnabled)
		{
			int i = 0;
			while (i < MaxSounds)
			{
				audioSources[i].mute = !enable;
				checked
				{
					i++;
				}
			}
			musicSource.mute = !enable;
			isSoundEnabled = enable;
		}
	}

	public static bool IsSoundEnabled()
	{
		return isSoundEnabled;
	}

	public static void PlayOnce(AudioClip clip, float volume, float pitch = 1f)
	{
		CheckInitialized();
		AudioSource audioSource = null;
		int i = 0;
		// Takes the first idle source in pool order; when all eight are busy, the clip is dropped
		// with a warning.
		while (i < MaxSounds)
		{
			if (!audioSources[i].isPlaying)
			{
				audioSource = audioSources[i];
				break;
			}
			checked
			{
				i++;
			}
		}
		if (audioSource != null)
		{
			audioSource.volume = volume;
			audioSource.pitch = pitch;
			audioSource.PlayOneShot(clip, 1f);
		}
		else
		{
			Debug.LogWarning("SoundManager: We've run out of sounds!");
		}
	}

	public static void PlayMusic(AudioClip clip, float volume, float pitch)
	{
		CheckInitialized();
		musicSource.volume = volume;
		musicSource.pitch = pitch;
		musicSource.clip = clip;
		musicSource.Play();
	}

	public static void CheckInitialized()
	{
		// The flag is set only after all nine sources exist.
		if (!isInitiliazed)
		{
			audioSources = new AudioSource[MaxSounds];
			int i = 0;
			while (i < MaxSounds)
			{
				GameObject sourceObject = new GameObject(RuntimeServices.op_Addition("SoundManager AudioSource ", i));
				UnityEngine.Object.DontDestroyOnLoad(sourceObject);
				AudioSource audioSource = (AudioSource)sourceObject.AddComponent(typeof(AudioSource));
				audioSource.playOnAwake = false;
				audioSource.loop = false;
				audioSource.mute = !isSoundEnabled;
				audioSources[i] = audioSource;
				checked
				{
					i++;
				}
			}
			GameObject musicObject = new GameObject("SoundManager Music Source ");
			UnityEngine.Object.DontDestroyOnLoad(musicObject);
			musicSource = (AudioSource)musicObject.AddComponent(typeof(AudioSource));
			musicSource.playOnAwake = false;
			musicSource.loop = true;
			musicSource.mute = !isSoundEnabled;
			isInitiliazed = true;
		}
	}
}
