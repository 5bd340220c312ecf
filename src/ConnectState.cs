/*
 * Three login states; NotLoggedIn is zero and so the default value.
 */
using System;
using UnityEngine;

[Serializable]
public enum ConnectState {
	NotLoggedIn,
	LoggedIn,
	Failed,
}
