/*
 * Moves one leaf across the scene along the axis set by wind_side: 1 moves it toward negative x, 2
 * toward positive x, 3 toward positive y and 4 toward negative y. The setup block runs on the
 * first Update and again after Go. It gives a random start coordinate, scale, sway amplitude,
 * phase and spin, and records OriginalPosition. Once Go has set isStart, each frame moves the leaf
 * along its axis and sways it across that axis around OriginalPosition plus a growing drift. When
 * the leaf passes a bound it respawns at the entry side.
 */
using UnityEngine;
[System.Serializable]
public class WindObject : MonoBehaviour {
	
	public Vector3 Offset = new Vector3(0,0,0);
	float Timer;
	bool isFirst = true;
	public float Speed = 1;
	/// <summary>
	/// Captured at setup only. Its coordinate across the travel axis is the sway centre, and
	/// respawns keep it.
	/// </summary>
	Vector3 OriginalPosition = new Vector3(0,0,0);
	bool isStart;
	float SpeedModif;
	public float LeafScale =1;
	public float LeafScaleModif = 0.5f;
	public float SideChange = 5;	
	public float SideModif = 2;
	/// <summary>
	/// Sway amplitude across the travel axis, from SideChange up to SideChange plus SideModif.
	/// </summary>
	float yChange;
	float r1;
	float r2;
	public int wind_side = 1;
	public float Speedy;
	/// <summary>
	/// Drift across the travel axis; it grows by Speedy per second and is reset to 0 at each
	/// respawn.
	/// </summary>
	float change;
	public void Update () {
		
		// A wind_side outside 1 to 4 leaves isFirst set, so the leaf is never set up or moved.
		if(isFirst)
		{
			change=0;
			if(wind_side == 1)
			{
			// Integer division: Random.Range(0,10) returns an int from 0 to 9, so dividing by 10
			// gives 0, as on every respawn; a leaf never drifts against the wind.
			SpeedModif= Random.Range(0,10)/10;
			// Integer range, so the starting phase runs from -5 to 4.
			Timer = Random.Range(-5,5);
			OriginalPosition = transform.position;
			isFirst = false;
			// Random.Range(0,60) gives 0 to 59, so side 1 starts at an x of 31 to 90. Sides 2, 3
			// and 4 below give an x of -94 to -35, a y of -59 to 0 and a y of 80 to 139.
			int LeafStartPosition = 90 
								   - Random.Range(0,60);
			Vector3 pos = transform.position;
			pos.x = LeafStartPosition;
			transform.position = pos;
			// This is a float range: with a LeafScaleModif of 0.5 it gives 0 to 0.5, so a
			// LeafScale of 1 yields an x and y scale from 0.5 to 1. The z scale is left alone.
			float LeafScaleRandom = Random.Range(0,LeafScaleModif*10)/10;
			Vector3 scale = transform.localScale;
			scale.x = LeafScale-LeafScaleRandom;
			scale.y = LeafScale-LeafScaleRandom;
			transform.localScale = scale;
			yChange = SideChange + Random.Range(0,SideModif);
			// Rotate adds to the current rotation, so spin accumulates over respawns rather than
			// resetting.
			transform.Rotate(0,0,Random.Range(0,360));
			}
			if(wind_side == 2)
			{
			SpeedModif= Random.Range(0,10)/10;
			Timer = Random.Range(-5,5);
			OriginalPosition = transform.position;
			isFirst = false;
			int LeafStartPosition = -35 
								   - Random.Range(0,60);
			Vector3 pos = transform.position;
			pos.x = LeafStartPosition;
			transform.position = pos;
			float LeafScaleRandom = Random.Range(0,LeafScaleModif*10)/10;
			Vector3 scale = transform.localScale;
			scale.x = LeafScale-LeafScaleRandom;
			scale.y = LeafScale-LeafScaleRandom;
			transform.localScale = scale;
			yChange = SideChange + Random.Range(0,SideModif);
			transform.Rotate(0,0,Random.Range(0,360));
			}
			if(wind_side == 3)
			{
			SpeedModif= Random.Range(0,10)/10;
			Timer = Random.Range(-5,5);
			OriginalPosition = transform.position;
			isFirst = false;
			int LeafStartPosition = 0 
								   - Random.Range(0,60);
			Vector3 pos = transform.position;
			pos.y = LeafStartPosition;
			transform.position = pos;
			float LeafScaleRandom = Random.Range(0,LeafScaleModif*10)/10;
			Vector3 scale = transform.localScale;
			scale.x = LeafScale-LeafScaleRandom;
			scale.y = LeafScale-LeafScaleRandom;
			transform.localScale = scale;
			yChange = SideChange + Random.Range(0,SideModif);
			transform.Rotate(0,0,Random.Range(0,360));
			}
			if(wind_side == 4)
			{
			SpeedModif= Random.Range(0,10)/10;
			Timer = Random.Range(-5,5);
			OriginalPosition = transform.position;
			isFirst = false;
			int LeafStartPosition = 80 
								   + Random.Range(0,60);
			Vector3 pos = transform.position;
			pos.y = LeafStartPosition;
			transform.position = pos;
			float LeafScaleRandom = Random.Range(0,LeafScaleModif*10)/10;
			Vector3 scale = transform.localScale;
			scale.x = LeafScale-LeafScaleRandom;
			scale.y = LeafScale-LeafScaleRandom;
			transform.localScale = scale;
			yChange = SideChange + Random.Range(0,SideModif);
			transform.Rotate(0,0,Random.Range(0,360));
			}
		}
		if(isStart)
		{
		// The phase advances two radians per second, and respawns restart it at 0.
		Timer = Timer+Time.deltaTime*2;
		if(wind_side == 1)
		{
		Vector3 pos = transform.position;
		// SpeedModif is added per frame, not scaled by deltaTime.
		pos.x = pos.x - (Speed*Time.deltaTime + SpeedModif);
		// For example, an OriginalPosition.y of 10, a yChange of 6, a change of 0 and a phase of
		// π/2 put the leaf at a y of 16.
		pos.y = (change + OriginalPosition.y+Mathf.Sin(Timer)*yChange);
		transform.position = pos;
		change = change + Speedy*Time.deltaTime;
		// Leaving past an x of -35 respawns the leaf on the right. The other sides use an x of 35,
		// a y of 85 and a y of -10.
		if(transform.position.x < -35)
			{
			change = 0;
			// Range(0,10) is int, so this division always yields 0.
			SpeedModif= Random.Range(0,10)/10;
			Timer = 0;
			int LeafStartPosition = 90 
								   - Random.Range (0,60);
			pos = transform.position;
			pos.x = LeafStartPosition;
			transform.position = pos;
			float LeafScaleRandom = Random.Range(0,LeafScaleModif*10)/10;
			Vector3 scale = transform.localScale;
			scale.x = LeafScale-LeafScaleRandom;
			scale.y = LeafScale-LeafScaleRandom;
			transform.localScale = scale;
			yChange = SideChange + Random.Range(0,SideModif);
			transform.Rotate(0,0,Random.Range(0,360));
			}
		}
		if(wind_side == 2)
		{
		Vector3 pos = transform.position;
		pos.x = pos.x + (Speed*Time.deltaTime + SpeedModif);
		pos.y = (change + OriginalPosition.y+Mathf.Sin(Timer)*yChange);
		transform.position = pos;
		change = change + Speedy*Time.deltaTime;
		if(transform.position.x >35)
			{
			change = 0;
			SpeedModif= Random.Range(0,10)/10;
			Timer = 0;
			int LeafStartPosition = -35 
								   - Random.Range (0,60);
			pos = transform.position;
			pos.x = LeafStartPosition;
			transform.position = pos;
			float LeafScaleRandom = Random.Range(0,LeafScaleModif*10)/10;
			Vector3 scale = transform.localScale;
			scale.x = LeafScale-LeafScaleRandom;
			scale.y = LeafScale-LeafScaleRandom;
			transform.localScale = scale;
			yChange = SideChange + Random.Range(0,SideModif);
			transform.Rotate(0,0,Random.Range(0,360));
			}
		}
		if(wind_side == 3)
		{
		Vector3 pos = transform.position;
		pos.y = pos.y + (Speed*Time.deltaTime + SpeedModif);
		pos.x = (change + OriginalPosition.x +Mathf.Sin(Timer)*yChange);
		transform.position = pos;
		change = change + Speedy*Time.deltaTime;
		if(transform.position.y > 85)
			{
			change = 0;
			SpeedModif= Random.Range(0,10)/10;
			Timer = 0;
			int LeafStartPosition = 0 
								   - Random.Range (0,60);
			pos = transform.position;
			pos.y = LeafStartPosition;
			transform.position = pos;
			float LeafScaleRandom = Random.Range(0,LeafScaleModif*10)/10;
			Vector3 scale = transform.localScale;
			scale.x = LeafScale-LeafScaleRandom;
			scale.y = LeafScale-LeafScaleRandom;
			transform.localScale = scale;
			yChange = SideChange + Random.Range(0,SideModif);
			transform.Rotate(0,0,Random.Range(0,360));
			}
		}
		if(wind_side == 4)
		{
		Vector3 pos = transform.position;
		pos.y = pos.y - (Speed*Time.deltaTime + SpeedModif);
		pos.x = (change + OriginalPosition.x +Mathf.Sin(Timer)*yChange);
		transform.position = pos;
		change = change + Speedy*Time.deltaTime;
		if(transform.position.y < -10)
			{
			change = 0;
			SpeedModif= Random.Range(0,10)/10;
			Timer = 0;
			int LeafStartPosition = 80 
								   + Random.Range (0,60);
			pos = transform.position;
			pos.y = LeafStartPosition;
			transform.position = pos;
			float LeafScaleRandom = Random.Range(0,LeafScaleModif*10)/10;
			Vector3 scale = transform.localScale;
			scale.x = LeafScale-LeafScaleRandom;
			scale.y = LeafScale-LeafScaleRandom;
			transform.localScale = scale;
			yChange = SideChange + Random.Range(0,SideModif);
			transform.Rotate(0,0,Random.Range(0,360));
			}
		}
		}
	
	}
	/// <summary>
	/// Sets both flags, so the next Update re-runs setup and motion starts. Calling it mid-flight
	/// restarts the leaf at a new random spot.
	/// </summary>
	public void Go() {
		isFirst = true;
		isStart = true;
	}
	
}
