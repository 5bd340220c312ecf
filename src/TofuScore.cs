using UnityEngine;

[System.Serializable]
public class TofuScore : MonoBehaviour
{
	public int tscore;
	public Score_Manager ScoreObject ;
	
	public virtual void Start ()
	{
		tscore = UserData.GetInt("TotalTofu");

		// Stored totals above 9999 are shown as 9999; the saved value stays as it is.
		if(tscore>9999)
		{
			tscore = 9999;
		}
		ScoreObject.score = tscore;
		ScoreObject.Restart();
	}
	
	public virtual void DoTheAction ()
	{
	
	}
}
