/*
 * Five lowercase popup styles; help is zero and therefore the default.
 */
using System;
using UnityEngine;

[Serializable]
public enum PopupMgrStyle {
	help,
	oops,
	confirm,
	done,
	process
}
