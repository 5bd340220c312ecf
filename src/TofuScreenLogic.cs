/*
 * At start, pushes the CompleteFrame sprite back to depth z = 100 while keeping its x and y.
 */
using UnityEngine;

[System.Serializable]
public class TofuScreenLogic : MonoBehaviour
{
	public PackedSprite CompleteFrame;
	public PackedSprite Tv1;
	public PackedSprite Tv2;
	public PackedSprite Tv3;
	
	public virtual void Start ()
	{	
		// The position is a struct copy, so it has to be edited and then written back whole.
		var v3 = CompleteFrame.gameObject.transform.position;
		v3.z = 100;
		CompleteFrame.gameObject.transform.position = v3;
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		
	}
}
