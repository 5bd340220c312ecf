/*
 * Each frame reads the press state of hitObject: a press plays Push and an abort plays Unpush. A
 * release plays no animation; it sets the Fade_Graphics fader's LoadLevelName to menu_wallpapers
 * and calls its fadeOut.
 */
using UnityEngine;

[System.Serializable]
public class button_wallpaper : MonoBehaviour {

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
			GameObject fadeObject = GameObject.Find("Fade_Graphics");
			FadeInOut fader = fadeObject.GetComponent<FadeInOut>();
			fader.LoadLevelName = "menu_wallpapers";
			fader.fadeOut();
		}
	}
}
