using UnityEngine;

[System.Serializable]
public class KeyboardGUIBlocker : MonoBehaviour {
	
	public GameObject GuiBlockingCollider;
	
	// Use this for initialization
	void Awake() {
	    // Zero scale disables the collider until the on-screen keyboard appears.
	    GuiBlockingCollider.transform.localScale = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // Any nonzero keyboard area counts as visible.
	    if (iPhoneKeyboard.area.width > 0 || iPhoneKeyboard.area.height > 0) {
	        GuiBlockingCollider.transform.localScale = Vector3.one;
	    }
	    else {
	        GuiBlockingCollider.transform.localScale = Vector3.zero;
	    }
	}
}
