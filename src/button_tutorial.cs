/*
 * Each frame reads the press state of hitObject and plays Push or Unpush on the sprite. A release
 * also starts the tutorial movie, but an abort only plays Unpush.
 */
using UnityEngine;

[System.Serializable]
public class button_tutorial : MonoBehaviour {

	// Use this for initialization
	public GameObject hitObject ;
	public PackedSprite sprite;
	public virtual void Awake () {
	}
	
	
	
	// Update is called once per frame
	public virtual void Update () {
		int state = ButtonUtil.State(hitObject);
		if (state == ButtonUtil.BUTTON_PRESSED){
			sprite.StopAnim();
			sprite.PlayAnim("Push");
		} else if (state == ButtonUtil.BUTTON_ABORTED){
			sprite.StopAnim();
			sprite.PlayAnim("Unpush");
			
		} else if (state == ButtonUtil.BUTTON_RELEASED){
			sprite.StopAnim();
			sprite.PlayAnim("Unpush");
			MovieUtils.Play("tutorial.mp4",true);
			
		}
	}
}
