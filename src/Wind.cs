/*
 * Lays out leaf effects for a wind zone and pushes the monster while it is inside the trigger.
 * Start positions every WindObject under WindHelper once for each enabled side flag, so later
 * enabled sides rewrite the same leaves. Trigger enter and exit on colliders under MonsterGO
 * toggle a flag that FixedUpdate reads, applying Direction as a force at a throttled rate while
 * the bubble is inactive.
 */
using UnityEngine;

[System.Serializable]
public class Wind : MonoBehaviour
{
	/// <summary>
	/// Used raw as the force for each push, and normalized as every leaf's Offset.
	/// </summary>
	public Vector3 Direction = new Vector3(0,0,0);
	public GameObject MonsterGO;
	public GameObject WindHelper;
	public Collider SelfCollider;
	public GameObject Bubble;
	public bool LeftWind = true;
	public bool RightWind = false;
	public bool BottomWind = false;
	public bool UpWind = false;
	public float Speed = 1;
	public float SpeedAlt = 1;
	public float LeafScale = 1;
	public float LeafScaleModif = 0.5f;
	
	public float StartOfset = 0.0f;
	
	private bool MonsterInTrigger;
	private float myTimer ; 

	public virtual void Start ()
	{
		WindObject[] leafs;
		int i;
		if(LeftWind)
		{
			leafs = WindHelper.GetComponentsInChildren<WindObject>();
			i = 0;
			foreach(var leaf in leafs)
			{
		        // Side-wind leaves are stacked at x = 0, 6 units apart, from StartOfset + 10; e.g.
		        // with no offset the third leaf (i = 2) starts at y = 22.
		        var sY = StartOfset + (i *6)+10;
				leaf.transform.position = new Vector3(0,sY,0);
				leaf.Go();
				// Speed and SpeedAlt are handed to each leaf at a tenth of their value.
				leaf.Speed = Speed/10.0f;
				leaf.Offset = Vector3.Normalize(Direction);
				
				leaf.LeafScale = LeafScale;
				leaf.LeafScaleModif = LeafScaleModif;
				leaf.wind_side = 1;//left
				leaf.Speedy=SpeedAlt/10.0f;
				i++;
			}
			
		}
		
		if(RightWind)
		{
			leafs = WindHelper.GetComponentsInChildren<WindObject>();
			i = 0;
			foreach(var leaf in leafs)
			{
		        var sY = StartOfset +(i *6)+10;
				leaf.transform.position = new Vector3(0,sY,0);
				leaf.Go();
				leaf.Speed = Speed/10.0f;
				leaf.Speedy=SpeedAlt/10.0f;
				leaf.Offset = Vector3.Normalize(Direction);
				leaf.LeafScale = LeafScale;
				leaf.LeafScaleModif = LeafScaleModif;
				leaf.wind_side = 2;//right
				i++;
			}
		}
		
		if(BottomWind)
		{
			leafs = WindHelper.GetComponentsInChildren<WindObject>();
			i = 0;
			foreach(var leaf in leafs)
			{
		        // Bottom leaves step 5 units left from StartOfset + 30 (e.g. i = 4 gives x = 10),
		        // at a random integer height from -60 up to but not including -20.
		        var sX = StartOfset +30-(i *5);
				leaf.transform.position = new Vector3(sX,Random.Range(-60,-20),0);
				leaf.Go();
				leaf.Speed = Speed/10.0f;
				leaf.Offset = Vector3.Normalize(Direction);
				leaf.LeafScale = LeafScale;
				leaf.Speedy=SpeedAlt/10.0f;
				leaf.LeafScaleModif = LeafScaleModif;
				leaf.wind_side = 3;//bottom
				i++;
			}
		}
		
		if(UpWind)
		{
			leafs = WindHelper.GetComponentsInChildren<WindObject>();
			i = 0;
			foreach(var leaf in leafs)
			{
		        var sX = StartOfset +30-(i *5);
				leaf.transform.position = new Vector3(sX,Random.Range(80,140),0);
				leaf.Go();
				leaf.Speed = Speed/10.0f;
				leaf.Speedy=SpeedAlt/10.0f;
				leaf.Offset = Vector3.Normalize(Direction);
				leaf.LeafScale = LeafScale;
				leaf.LeafScaleModif = LeafScaleModif;
				leaf.wind_side = 4;//up
				i++;
			}
		}
	}
	
	public virtual void OnTriggerEnter(Collider other)
    {
    	// IsChildOf is also true for MonsterGO itself, so the monster's root collider counts too.
    	if(other.transform.IsChildOf(MonsterGO.transform))
    	{
    		MonsterInTrigger = true;
		}
	}
		
	public virtual void OnTriggerExit(Collider other)
    {
    	if(other.transform.IsChildOf(MonsterGO.transform))
    	{
    		MonsterInTrigger = false;
		}
	}
	
	public virtual void FixedUpdate()
	{
		
		// A push happens only once more than 0.1 s has built up since the last one, so the force
		// arrives at a steady rate rather than on every physics step.
		if(MonsterInTrigger && !Bubble.gameObject.active && myTimer>0.1f)
		{
			MonsterGO.transform.rigidbody.AddForce(Direction);
			myTimer = 0 ;
		}
			// The timer runs on every step, inside the trigger or not, so a monster that enters
			// after a pause is pushed on its first step.
			myTimer +=Time.deltaTime; 
	}
}
