/*
 * Serializable enum of six distributor values, with Unknown as the zero default.
 */
using System;
using UnityEngine;

[Serializable]
public enum AppDistributor {
	Unknown,
	Apple,
	Amazon,
	Google,
	Verizon,
	TMobile,
}
