using UnityEngine;

[System.Serializable]
public class TofuScore : MonoBehaviour
{
	public int tscore;
	public Score_Manager ScoreObject ;
	
	public virtual void Start ()
	{
		tscore = UserData.GetInt("TotalTofu");

		// Stored totals above 9999 are clamped and written back, so the saved value never exceeds
		// the display cap.
		if(tscore>9999)
		{
			tscore = 9999;
			UserData.SetInt("TotalTofu", 9999);
		}
		ScoreObject.score = tscore;
		ScoreObject.Restart();
	}
	
	public virtual void DoTheAction ()
	{
	
	}
}
