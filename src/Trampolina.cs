using UnityEngine;

[System.Serializable]
public class Trampolina : MonoBehaviour
{
	public Collider monster;
	public int ForceValue = 30000;
	public AudioClip theClip;
	public PackedSprite pSprite;
	private g_TargetNumber targetNumber;

	public virtual void Start ()
	{
		var go = GameObject.Find("g_TargetNumber");
		targetNumber = go.GetComponent<g_TargetNumber>();
		
		pSprite = transform.GetComponent<PackedSprite>();
		
		// The jump counter restarts each level only while the achievement is still open.
		if(AchievementsManager.instance && !AchievementsManager.instance.IsAchievementCompleted(ACHIEVEMENTS.BOING_BOING))
			targetNumber.TrampolinaJumps = 0;
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		// Ignores colliders belonging to the trampoline itself.
		if(other.transform.IsChildOf(transform))
			return;
			
	
		if(other==monster)
		{
			if(AchievementsManager.instance && !AchievementsManager.instance.IsAchievementCompleted(ACHIEVEMENTS.BOING_BOING))
			{
				// The sixth counted bounce completes the achievement; the counter is not advanced
				// once it is done.
				if(++targetNumber.TrampolinaJumps >= 6)
				{
					AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTS.BOING_BOING);
				}
			}
			
			// Direction of travel in the x-y plane, taken before the velocity is cleared.
			Vector3 direction = Vector3.Normalize(new Vector3(other.transform.rigidbody.velocity.x, other.transform.rigidbody.velocity.y, 0));
			Vector3 velocity = other.transform.rigidbody.velocity;
			// Zeroing x and y removes the incoming motion so the bounce force alone sets the new
			// path.
			velocity.x = 0;
			other.transform.rigidbody.velocity = velocity;
			velocity = other.transform.rigidbody.velocity;
			velocity.y = 0;
			other.transform.rigidbody.velocity = velocity;
			// Reflects the incoming direction about the trampoline's up axis: r = n - 2(n·up)up,
			// so falling straight down onto an upright pad gives straight up.
			Vector3 reflected = direction - 2 * Vector3.Dot(direction, transform.up)* transform.up;
			
			other.transform.rigidbody.AddForce(reflected*ForceValue);	
			
			pSprite.StopAnim();
			pSprite.PlayAnim("push");
			
			// Pitch is 1.0, 1.1 or 1.2, since the integer range excludes 3.
			SoundManager.PlayOnce(theClip, 2, 1+Random.Range(0,3)/10.0f);
		}
	}

}
