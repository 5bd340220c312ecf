/*
 * Shifts a background and two sets of scenery objects with device tilt to give a parallax effect,
 * except on first-generation devices. Accelerometer y and z pass through a low-pass filter whose
 * state lives in old_valueX and old_valueZ; Awake seeds it once and Update advances it each frame.
 * The first Update records starting positions, then every frame the background and far objects
 * move with the tilt and near objects against it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ParalaxMgr : MonoBehaviour
{
	public GameObject[] ParalaxObjects_Near;
	public GameObject[] ParalaxObjects_Far;
	public GameObject Background;
	
	public float objects_Far_mul = 1;
	public float objects_Near_mul = 1;
	public float bcg_mul = 2;
	
	public float objects_Far_Max = 1;
	public float objects_Near_Max =1;
	public float bcg_Max = 2;
	
	private Vector3 dir = Vector3.zero;
	private Vector3 bcg_start = Vector3.zero;
	
	 /// <summary>
	 /// Both start arrays must be at least as long as the matching object arrays, because Update
	 /// writes them by the same index.
	 /// </summary>
	 public Vector3[] object_start_Near;
	 public Vector3[] object_start_Far;
	
	private bool isFirst = true;
	
	// Get the accelerometer force for x axis
	 public float rollingX;
	 public float old_valueX ;
	
	// Get the accelerometer force for z axis
	 public float old_valueZ;
	 public float rollingZ;
 
	  public float kFilteringFactor = 0.1f;
	
	public float timer = 0.1f;
	
	public virtual void Awake ()
	{
	   if(!DeviceInfo.IsFirstGen)
	   {
		    rollingX = Input.acceleration.y;
		    // Low-pass filter: with kFilteringFactor 0.1, old value 0 and reading 0.5, dir.x
		    // becomes 0.05, so each reading moves the value a tenth of the way.
		    dir.x = rollingX  * kFilteringFactor +
	   			old_valueX * (1.0f - kFilteringFactor);
	        old_valueX = dir.x;
			
			rollingZ = Input.acceleration.z;
		    dir.z = rollingZ  * kFilteringFactor +
	   			old_valueZ * (1.0f - kFilteringFactor);
	        old_valueZ = dir.z;
		}
	}
	
		
	public virtual void Update ()
	{
		
	 	if(!DeviceInfo.IsFirstGen)
	   {
	   	if(isFirst)
		{
			isFirst = false;
			bcg_start =Background.transform.position;
			for(int i =0; i < ParalaxObjects_Near.Length; i++)
			{
				object_start_Near[i] =Vector3.zero;
				object_start_Near[i] = ParalaxObjects_Near[i].transform.position;
			}
			
			for(int j =0; j < ParalaxObjects_Far.Length; j++)
			{
				object_start_Far[j] =Vector3.zero;
				object_start_Far[j] = ParalaxObjects_Far[j].transform.position;
			}
			
		}
	   
	   rollingX = Input.acceleration.y;
	   dir.x = rollingX * kFilteringFactor +
	   			old_valueX * (1.0f - kFilteringFactor);
	    old_valueX = dir.x;
		
		rollingZ = Input.acceleration.z;
	    dir.z = rollingZ * kFilteringFactor +
	   			old_valueZ * (1.0f - kFilteringFactor);
	    old_valueZ = dir.z;
		
		
		
		
		
		Vector3 backgroundPosition = Background.transform.position;
		// Each axis is set to 8 plus its start plus the tilt term, so even with no tilt objects
		// sit 8 units off their recorded start; Mathf.Min caps only the positive shift, leaving
		// negative tilt unbounded.
		backgroundPosition.x =8.0f + bcg_start.x+ Mathf.Min(dir.x* bcg_mul,bcg_Max);
		backgroundPosition.y =8.0f+ bcg_start.y + Mathf.Min(dir.z* bcg_mul,bcg_Max);
		Background.transform.position = backgroundPosition;
		
		for(int i =0; i < ParalaxObjects_Near.Length; i++)
		{
			Vector3 nearPosition = ParalaxObjects_Near[i].transform.position;
			nearPosition.x = 8.0f + object_start_Near[i].x- Mathf.Min(dir.x *objects_Near_mul,objects_Near_Max);
		 	nearPosition.y = 8.0f+ object_start_Near[i].y- Mathf.Min(dir.z *objects_Near_mul,objects_Near_Max);
			ParalaxObjects_Near[i].transform.position = nearPosition;
		}
		
		for(int j =0; j < ParalaxObjects_Far.Length; j++)
		{
			Vector3 farPosition = ParalaxObjects_Far[j].transform.position;
			farPosition.x = 8.0f + object_start_Far[j].x + Mathf.Min(dir.x *objects_Far_mul,objects_Far_Max);
		 	farPosition.y = 8.0f + object_start_Far[j].y + Mathf.Min(dir.z *objects_Far_mul,objects_Far_Max);
			ParalaxObjects_Far[j].transform.position = farPosition;
		}
	   }
	}
}
