/*
 * Moves the object back and forth along Offset around its Awake position, following a sine of a
 * timer that grows by Speed per second on each physics step.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MovingPlatform : MonoBehaviour
{
	public Vector3 Offset = new Vector3(0.0f, 0.0f, 0.0f);
	private float Timer;
	private bool isFirst = true;
    public float Speed = 1.0f;
	
    private Vector3 OriginalPosition = new Vector3(0.0f, 0.0f, 0.0f);
	
	// Use this for initialization
	public virtual void Awake ()
	{
	    Timer = 0;
		OriginalPosition = transform.position;
	}
	
	
	public virtual void FixedUpdate()
	{
        Timer += Time.deltaTime * Speed;
		Vector3 position = transform.position;
	    // At Timer = π/2 (about 1.57 s with Speed 1) the object sits at OriginalPosition + Offset.
	    position.x = OriginalPosition.x + Mathf.Sin(Timer)*Offset.x;
		position.y = OriginalPosition.y + Mathf.Sin(Timer)*Offset.y;
		position.z = OriginalPosition.z + Mathf.Sin(Timer)*Offset.z;
		transform.position = position;
	}
}
