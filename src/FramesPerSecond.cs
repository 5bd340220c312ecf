using UnityEngine;

[System.Serializable]
public class FramesPerSecond : MonoBehaviour
{
	public float updateInterval = 0.5f;
	
    float accum = 0; 
    int frames = 0; 
    float timeleft; 
 
    // Use this for initialization 
    public virtual void Start() { timeleft = updateInterval;  } 
 
    // Update is called once per frame 
    public virtual void Update() { 
        timeleft -= Time.deltaTime;
        // Adds instantaneous frames per second for this frame, scaled by timeScale, and the sum is
        // averaged over the interval.
        accum += Time.timeScale/Time.deltaTime;
        ++frames;
 
        // Interval ended - update GUI text and start new interval 
        if( timeleft <= 0.0 ) 
        { 
			if ( GameDebug.ShowFPS )
        		GameDebugText.UpdateValue("FPS", ""+(accum/frames).ToString("f2")); 
            timeleft = updateInterval; 
            accum = 0.0F; 
            frames = 0; 
        } 
    } 
}
