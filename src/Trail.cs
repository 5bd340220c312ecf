using UnityEngine;

[System.Serializable]
public class Trail : MonoBehaviour
{
	public GameObject trail ;
	public GameObject trailParent ;
	private bool UseLaunchDirectionStrictPath= true;
	private Vector3 launchDirection;
	private GameObject newParent ;
	private Vector3 last ;
	private Vector3 first ;
	private int nextTrail = 8 ;
	private GameObject clone = null ;
	private Thrower thrower ;
	private float timer ;
	private int maxTrail = 10;
	private int currentTrail = 0;
	
	public virtual void SetLaunchDirection(Vector2 direction)
	{
		// Normalized so each trail step is exactly two units long; the dots start where the launch does.
		launchDirection = Vector3.Normalize(direction);
		last = transform.position;
	}
	// Use this for initialization
	public virtual void Start ()
	{
		timer = 0 ;
		thrower = gameObject.GetComponent<Thrower>();
		last = transform.position ;
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		// Dots are laid for the distance moved since the last one, while the monster is thrown and
		// no hard hit has stopped the trail; the distance is held to what the dots still allowed need.
		if (SceneManager.instance.isThrow && thrower.CanDrawTrail && currentTrail < maxTrail)
		{
			float dist = Mathf.Min((transform.position - last).magnitude, (maxTrail - currentTrail) * 2);
			if (UseLaunchDirectionStrictPath) DoStrictLaunchPathTrail(dist);
			else DoPositionBasedPathTrail(dist);
		}
	}
	
	public virtual void DoStrictLaunchPathTrail(float dist)
	{
		// One trail dot per two units of distance, rounded: a distance of 5 gives 2 dots, 0 or 0.9
		// gives none.
		int moves = (int)Mathf.Round(dist/2);
		for(int i = 0; i < moves; i++)
		{
			timer = 0 ;
			// Each dot steps two units along the fixed launch direction from the previous dot, so
			// the path stays straight.
			var step =(last + launchDirection * 2);
			last = step ;
			clone = Instantiate(trail, step, transform.rotation) as GameObject;	
			clone.name = "trail";
			string levelName = Application.loadedLevelName;
			UserData.SetString("thisTrailLevel", levelName);
			currentTrail++;
		}
	}
	
	public virtual void DoPositionBasedPathTrail(float dist)
	{
		int moves = (int)Mathf.Round(dist/2);
		for(int i = 0; i < moves; i++)
		{
			timer = 0 ;
			// Steps toward the current position instead of along a fixed direction; if the object
			// has not moved, the direction is zero and every dot lands on the last point.
			var move = (transform.position - last);
			move.Normalize();
			var step =(last + move * 2);
			last = step ;
			clone = Instantiate(trail, step, transform.rotation) as GameObject;	
			clone.name = "trail";
			string levelName = Application.loadedLevelName;
			UserData.SetString("thisTrailLevel", levelName);
			currentTrail++;
		}
	}
}
