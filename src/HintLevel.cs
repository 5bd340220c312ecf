/*
 * Four hint levels: NoHint is the zero default, then Hint1 through Hint3 in ascending order.
 */
using System;
using UnityEngine;

[Serializable]
public enum HintLevel {
	NoHint,
	Hint1,
	Hint2,
	Hint3
}
