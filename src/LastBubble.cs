/*
 * Bobs this object up and down around the spot it held on its first physics step. When the monster
 * collider enters its trigger, it swaps this bubble for the monster's bubble and makes that
 * bubble's collider solid.
 */
using UnityEngine;

[System.Serializable]
public class LastBubble : MonoBehaviour {
	
	public GameObject myBubble;
	public GameObject monsterBubble;
	public Collider monster;
	
	float myYPosition;
	float myXPosition;
	bool first = true;
	float TofuTimer;
	
	public AudioClip theClip;
	public float theVolume = 1.0f;
	
	
	void FixedUpdate () {
		
		if(first)
		{
			myXPosition = transform.position.x;
			myYPosition = transform.position.y;
			first = false;
			
			// Seeding the phase from the start position puts bubbles at different places out of
			// step; at (2, 1) the phase starts at 1 + 2*1 = 3.
			TofuTimer = transform.position.y + transform.position.x * transform.position.y;
		}
		
		TofuTimer +=  Time.smoothDeltaTime *4;
		
		Vector3 position = transform.position;
		position.x = myXPosition;
		position.y = myYPosition + (Mathf.Sin(TofuTimer))*0.3f;
		transform.position = position;
		
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other == monster)
		{
			myBubble.active = false;
			monsterBubble.active = true;
			monsterBubble.collider.isTrigger = false;
		}

	}
	
	
}
