/*
 * Starts Flurry analytics when the object wakes and keeps the object across scene loads. Pausing
 * records a deadline 15 minutes ahead. Resuming after that deadline shuts Flurry down and sets
 * ReinitTime, which Update checks to start Flurry again 15 seconds later.
 */
using UnityEngine;
using System;

[System.Serializable]
public class FlurryInitializer : MonoBehaviour {
	
	public virtual void Awake () 
	{
		DontDestroyOnLoad(this.gameObject);
		
		InitFlurry();
	}
	
	private int CurrentMaxPauseTime = 0;
	
	private float ReinitTime = 0;
	
	// Update is called once per frame
	public virtual void Update () {
		
		if ( ReinitTime > 0 )
		{
			if ( Time.time <= ReinitTime )
				return;
			
			InitFlurry();
			ReinitTime = 0;
		}	
	}
	
	public virtual void OnApplicationPause( bool pause )
	{
		if (pause) 
		{
			int flurryPauseTime = 15; //minutes
			
			// Deadline in seconds: now plus 900.
			this.CurrentMaxPauseTime = (int)(GetTimeStamp() + (60*flurryPauseTime));
		}
		else
		{
			if ( GetTimeStamp() > CurrentMaxPauseTime ) 
			{
				UnInitFlurry();
				// A nonzero ReinitTime is what makes Update start Flurry again.
				ReinitTime = (Time.time+15.0f);
			}
		}
	}
	
	public virtual void OnApplicationQuit()
	{
		UnInitFlurry();
	}
	
	public virtual void InitFlurry()
	{
		// Skipped in the editor or when already running; an empty platform key means Flurry is not
		// started.
		if (!Application.isEditor && !Flurry.IsInitialized()) 
		{			
			ConfigNode node = ConfigData.GetRootConfig( "flurry" ).GetPlatform();
			
			string flurryKey = node.GetString( "apiKey" );
			
			if (flurryKey != string.Empty) 
			{
				Flurry.Initialize( flurryKey );
				Flurry.SetEventLoggingEnabled(false);
			}
		}
	}
	
	public virtual void UnInitFlurry()
	{
		if (Flurry.IsInitialized())
			Flurry.UnInitialize();
	}
	
	/// <summary>
	/// Whole seconds from 1970 to local time, used only to compare against the pause deadline.
	/// </summary>
	public static long GetTimeStamp()
	{
	    DateTime curTime = System.DateTime.Now;
	    DateTime epoch = new System.DateTime(1970, 1, 1, 0, 0, 0);
	    long elapsedTicks = curTime.Ticks - epoch.Ticks;
	    return elapsedTicks/System.TimeSpan.TicksPerSecond;
 	}
}
