/*
 * Moves myButton to the height myYPos at start when the device is first generation or Game Center
 * is unavailable; otherwise the button keeps its placed position.
 */
using System;
using UnityEngine;

[Serializable]
public class SetButtonPosition : MonoBehaviour
{
	public GameObject myButton;

	public float myYPos;

	public virtual void Start()
	{
		if (DeviceInfo.IsFirstGen)
		{
			Vector3 position = myButton.transform.position;
			position.y = myYPos;
			myButton.transform.position = position;
		}
		else if (!GameCenterBinding.isGameCenterAvailable())
		{
			Vector3 position = myButton.transform.position;
			position.y = myYPos;
			myButton.transform.position = position;
		}
	}
}
