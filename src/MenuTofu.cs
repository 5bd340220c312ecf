/*
 * Bobs the object vertically on a sine wave of height change around its starting spot. A random
 * starting phase keeps instances out of step.
 */
using UnityEngine;

[System.Serializable]
public class MenuTofu : MonoBehaviour {
	
	float myYPosition;
	float myXPosition;
	float TofuTimer;
	bool first = true;
	public float change;
	
	// Update is called once per frame
	void Update () {
		
		if(first)
		{
			myXPosition = transform.position.x;
			myYPosition = transform.position.y;
			first = false;
	
			// The integer overload of Range gives a whole-number phase from 0 to 29.
			TofuTimer = Random.Range(0, 30);
		}
		
		TofuTimer +=  Time.deltaTime;
		
		Vector3 position = transform.position;
		position.x = myXPosition;
		position.y = myYPosition + (Mathf.Sin(TofuTimer))*change;
		transform.position = position;
		
	}
}
