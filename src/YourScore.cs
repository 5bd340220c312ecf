/*
 * Loads the saved TotalScore into the linked Score_Manager and restarts it when the scene starts.
 */
using UnityEngine;
[System.Serializable]
public class YourScore : MonoBehaviour {

	public int tscore;
	public Score_Manager ScoreObject;
	// Use this for initialization
	public void Start ()
	{
	tscore = UserData.GetInt("TotalScore");
	ScoreObject.score = tscore;
	ScoreObject.Restart();
	}
}
