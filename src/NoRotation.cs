/*
 * Holds only an empty Start method, so it adds no behavior to its object.
 */
using System;
using UnityEngine;

[System.Serializable]
public class NoRotation : MonoBehaviour
{
	public virtual void Start ()
	{
	
	}
	
}
