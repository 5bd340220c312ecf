/*
 * Internal enum of five display phases: NotVisible is the default, then FadeIn through FadeOut.
 */
using System;
using UnityEngine;

[Serializable]
internal enum PhasesEnum {
	NotVisible,
	FadeIn,
	Pulse,
	Matching,
	FadeOut
}
