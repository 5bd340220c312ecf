/*
 * Holds gameplay flags, the score and a pitch value on one scene object, which other scripts reach
 * through the static instance. It also keeps a table of registered GameObjects keyed by name.
 */
using UnityEngine;
using System.Collections;

public class SceneManager : MonoBehaviour {
	public bool isGameplayActive = false;
	public bool isThrow = false;
	public bool isGameOver=false;
	public int score = 0;
	public int localMultiplier=1;
	public float m_Pitch = 1.0f;
	public Vector3 last_position=new Vector3(0,0,0);
	public bool isFinger=false;
	public bool isSmooth=false;
	
	private Hashtable hashTable = new Hashtable();
	public static SceneManager instance;
	
	public void Awake() {
		//instance is used from other scripts
	    instance = FindObjectOfType(typeof(SceneManager)) as SceneManager;
	}

	// Use this for initialization
	public void Start () {
		m_Pitch = 1.0f;
	}
	
	public void OnApplicationQuit ()
	{
		instance = null;
	}

	public void addObj(GameObject gameObject){
		// An object with the same name replaces the earlier entry, and removeObj drops whichever
		// object currently holds that name.
		hashTable[gameObject.name] = gameObject;
	}
	
	public void removeObj(GameObject gameObject){
		hashTable.Remove(gameObject.name);
	} 
	
	public void Multi(){
		// Each call multiplies the pitch by 1.0594631, so after 12 calls from 1.0 it is about 2.0.
		m_Pitch *= 1.0594631f;
	}

}
