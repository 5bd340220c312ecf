using System;
using UnityEngine;

[Serializable]
public enum LEADERBOARDNAMES {
	SCORE,
}
