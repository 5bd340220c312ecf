/*
 * Starts the assigned music clip through SoundManager when the scene starts.
 */
using UnityEngine;

public class GameMusicInit : MonoBehaviour 
{
	public AudioClip MusicClip;
	public float theVolume = 1;

	public virtual void Start()
	{
		// Start music
		SoundManager.PlayMusic(MusicClip, theVolume, 1);
	}
}
