/*
 * Three queue levels in rising order: Spam, NonCritical, then Critical, valued zero to two.
 */
using System;
using UnityEngine;

[Serializable]
public enum BrameTraEventQueue {
	Spam,
	NonCritical,
	Critical
}
