/*
 * Two screen modes; Register is zero, so an unset field defaults to it.
 */
using System;
using UnityEngine;

[Serializable]
public enum RegistrationScreenMode 
{
	Register,
	Login
}
