/*
 * Four level kinds from Menu to Level, valued zero through three.
 */
using System;
using UnityEngine;

[Serializable]
public enum LevelTypeForAnalytics {
	Menu,
	Chapter,
	World,
	Level,
}
