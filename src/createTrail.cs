/*
 * Spawns trailFake on Awake. In the first 0.1 seconds of a level, it spawns trail once if
 * UserData's thisTrailLevel matches the loaded level; otherwise it destroys this object.
 */
using UnityEngine;

[System.Serializable]
public class createTrail : MonoBehaviour {

	public GameObject trail;
	public GameObject trailFake;
	bool once;
	bool destroy;
	// Use this for initialization
	public virtual void Awake () {
		Instantiate(trailFake,transform.position,transform.rotation);
	}
	
	
	
	public virtual void Update () {
		
		string level = Application.loadedLevelName;
		if (Time.timeSinceLevelLoad < 0.1f && !once){
			if (UserData.GetString("thisTrailLevel") != level){
				destroy = true;
			}
			if (destroy) Destroy(gameObject);
			else {
			Instantiate(trail,transform.position,transform.rotation);
			once = true;
			destroy = true;
			}
		}
		if (Time.timeSinceLevelLoad >= 0.1f && once) once = false;
	}
}
