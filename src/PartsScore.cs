using System;
using UnityEngine;

[System.Serializable]
public class PartsScore : MonoBehaviour
{
	public int tscore;
	public Score_Manager ScoreObject;
	public virtual void Start ()
	{
	   // Caps the shown total at 99, so the display never shows more than two digits; the saved
	   // total stays as it is.
	   tscore = UserData.GetInt("TotalParts");
	    if(tscore > 99)
	   {
	   	tscore = 99;
	   }
	   ScoreObject.score = tscore;
	   ScoreObject.Restart();
	  
	}
}
