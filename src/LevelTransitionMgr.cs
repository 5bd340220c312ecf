using UnityEngine;

/// <summary>
/// Has no behaviour.
/// </summary>
[System.Serializable]
public class LevelTransitionMgr : MonoBehaviour {
	// Update is called once per frame
	void Update () {
	
	}
}
