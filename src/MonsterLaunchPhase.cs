/*
 * Three launch phases: None is the zero default, then Phase1 and Phase2.
 */
using System;
using UnityEngine;

[Serializable]
public enum MonsterLaunchPhase {
	None,
	Phase1,
	Phase2
}
