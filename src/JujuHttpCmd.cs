/*
 * Four enum values whose names spell HTTP method names, so ToString yields the verb text.
 */
using System;
using UnityEngine;

[Serializable]
public enum JujuHttpCmd {
	POST,
	PUT,
	GET,
	DELETE,
}
