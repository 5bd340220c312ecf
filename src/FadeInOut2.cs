/*
 * Sets up the tip, loading text and overlay sprites the way FadeInOut does, but never fades them.
 * Awake takes the next scene from target and computes TechFade. Start then shifts the three
 * sprites aside when TechFade is set and plays the stored tip animation.
 */
using UnityEngine;

[System.Serializable]
public class FadeInOut2 : MonoBehaviour {
	
	
	
	public bool AutoStart = false;
	
	private float fadeSpeed = 2.0f;
	private float alpha = 1.0f;
	private float loadingAlpha = 1.0f;
	private int fadeDir = -1;
	
	public Texture tex_to_destroy;
	
	private bool isFadeInDone = false;
	private bool isFadeOutDone = false;
	private bool isDoingFadeIn = false;
	private bool isDoingFadeOut = false;
	private bool isRefadeIn = false;
	private bool tut = false;
	private bool intro = false;
	private bool outro1 = false;
	
	public PackedSprite Dot_Pixel;
	public PackedSprite Loading_Tex;
	public PackedSprite Tip;
	
	public string LoadLevelName = string.Empty;
	
	public g_TargetNumber target;
	
	/// <summary>
	/// Set in Awake, so it is ready when Start reads it.
	/// </summary>
	private bool TechFade = false;
	
	public virtual void Awake()
	{
		if ( target != null )
			LoadLevelName = target.NextLevelName;
		
		TechFade = !DeviceInfo.IsFirstGen;
	}
	
	// Update is called once per frame
	public virtual void Update () {
	}
	
	public virtual void Start()
	{
		if(TechFade)
		{
		// Moves the three sprites to world x 1000 rather than fading them.
		Tip.gameObject.transform.position = new Vector3(1000f, Tip.gameObject.transform.position.y, Tip.gameObject.transform.position.z);
		Loading_Tex.gameObject.transform.position = new Vector3(1000f, Loading_Tex.gameObject.transform.position.y, Loading_Tex.gameObject.transform.position.z);
		Dot_Pixel.gameObject.transform.position = new Vector3(1000f, Dot_Pixel.gameObject.transform.position.y, Dot_Pixel.gameObject.transform.position.z);
		}
		
		// A stored tip of 0 becomes 1 and is saved, so later readers get a valid tip number.
		int tip = UserData.GetInt("Tip");
		if(tip == 0)
			tip = 1;
		UserData.SetInt("Tip", tip);
		Tip.StopAnim();
		Tip.PlayAnim(""+tip);
	}
}
