/*
 * Loads the scene named "menu_menu" as soon as this object starts.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Preload : MonoBehaviour
{
	public virtual void Start()
	{
		Application.LoadLevel("menu_menu");
	}
}
