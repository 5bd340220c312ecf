/*
 * Spins six segments about z each frame, at 60 degrees per second for the first, 120 for the next
 * two and 180 for the last three, scaled by frame time.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PortalSegmentRotator : MonoBehaviour
{
	public GameObject segment1;
	public GameObject segment2;
	public GameObject segment3;
	public GameObject segment4;
	public GameObject segment5;
	public GameObject segment6;
	private float Speed = 60.0f;
	
	
	public virtual void Update () {
		segment1.transform.Rotate(0,0,Speed*Time.deltaTime);
		segment2.transform.Rotate(0,0,2.0f*Speed*Time.deltaTime);
		segment3.transform.Rotate(0,0,2.0f*Speed*Time.deltaTime);
		segment4.transform.Rotate(0,0,3.0f*Speed*Time.deltaTime);
		segment5.transform.Rotate(0,0,3.0f*Speed*Time.deltaTime);
		segment6.transform.Rotate(0,0,3.0f*Speed*Time.deltaTime);
	}
}
