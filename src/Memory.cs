/*
 * On start, loads the level named by the stored FadeLevel value.
 */
using UnityEngine;

[System.Serializable]
public class Memory : MonoBehaviour
{
	void Start ()
	{
		Application.LoadLevel(UserData.GetString("FadeLevel"));
	}
}
