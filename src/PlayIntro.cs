/*
 * Waits ten seconds after the object wakes, then loads the scene at build index 0.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class PlayIntro : MonoBehaviour
{
	public virtual void Awake()
	{
		StartCoroutine(PlayIntroAndLoad());
	}
	
	public virtual IEnumerator PlayIntroAndLoad ()
	{
		yield return new WaitForSeconds(10);
		Application.LoadLevel(0);
	}
	
	
}
