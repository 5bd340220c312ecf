/*
 * Field validation states: Empty is the zero default, then Error, then Ok.
 */
using System;
using UnityEngine;

[Serializable]
public enum RegistrationFieldStatus
{
	Empty,
	Error,
	Ok
}
