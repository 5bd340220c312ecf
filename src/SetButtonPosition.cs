using System;
using UnityEngine;

[Serializable]
public class SetButtonPosition : MonoBehaviour
{
	public GameObject myButton;

	public float myYPos;

	/// <summary>
	/// On first-generation devices, or where Game Center is unavailable, the button moves to
	/// myYPos. Otherwise it keeps the position set in the scene.
	/// </summary>
	public virtual void Start()
	{
		if (DeviceInfo.IsFirstGen)
		{
			float num = myYPos;
			Vector3 position = myButton.transform.position;
			float num2 = (position.y = num);
			Vector3 vector = (myButton.transform.position = position);
		}
		else if (!GameCenterBinding.isGameCenterAvailable())
		{
			float num3 = myYPos;
			Vector3 position2 = myButton.transform.position;
			float num4 = (position2.y = num3);
			Vector3 vector2 = (myButton.transform.position = position2);
		}
	}
}
