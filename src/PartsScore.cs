using System;
using UnityEngine;

[System.Serializable]
public class PartsScore : MonoBehaviour
{
	public int tscore;
	public Score_Manager ScoreObject;
	public virtual void Start ()
	{
	   // Caps the stored total at 99, and saves the cap back, so the display never shows more than
	   // two digits.
	   tscore = UserData.GetInt("TotalParts");
	    if(tscore > 99)
	   {
	   	tscore = 99;
		UserData.SetInt("TotalParts",99);
	   }
	   ScoreObject.score = tscore;
	   ScoreObject.Restart();
	  
	}
}
