/*
 * Internal enum of four phases; None is zero and so the default value.
 */
using System;
using UnityEngine;

[Serializable]
internal enum AutoPlayPhase {
	None,
	Moving,
	Dragging,
	Waiting
}
