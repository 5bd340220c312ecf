/*
 * Two portal colors; Red is zero and therefore the default value.
 */
using System;
using UnityEngine;

[Serializable]
public enum PortalColorEnum
{
	Red,
	Blue,
}
