/*
 * Resizes an orthographic camera so its horizontal view width stays what it was at a 3:2 aspect,
 * and lets the user drag the view up and down inside a box collider's bounds. Awake saves the
 * authored size and Y position, then resizes once. Update resizes again each frame when Dynamic is
 * set or in the editor, then runs the drag logic from ButtonUtil's state for the collider. The
 * vertical growth and the downward trim are exposed through getters, which screen elements use to
 * reposition.
 */
using UnityEngine;

[System.Serializable]
public class DynamicLayout_Camera : MonoBehaviour {
	
	/// <summary>
	/// At the 3:2 base ratio the camera keeps its authored size; the 4:3 ratio is the tallest view
	/// used when trimming from the top.
	/// </summary>
	public static float BaseAspectRatioNumerator = 3.0f;
	public static float BaseAspectRatioDenominator = 2.0f;
	public static float MaxAspectRatioNumerator = 4.0f;
	public static float MaxAspectRatioDenominator = 3.0f;
	
	public bool Dynamic = false;	
	public bool TrimFromTopOffScreenOnly = false;
	
	public BoxCollider ScrollBackgroundObject;
	
	private float OriginalOrthoSize;
	private float OriginalYPosition;
	
	private float vertChange;
	private float trimAmount;
	
	private bool isScrolling = false;
	private float lastScrollY = 0.0f;
	
	public virtual float GetVertChange() { return vertChange; }
	public virtual float GetVertReposition() {return trimAmount; }
	
	public virtual void Awake()
	{
		// Cached before the first resize so every UpdateOrthoSize call scales from the authored
		// values and never compounds its own result.
		OriginalOrthoSize = camera.orthographicSize;
		OriginalYPosition = camera.transform.position.y;
		
		if ( camera.orthographic )
		{
			UpdateOrthoSize();
		}
		else
		{
			Debug.LogError("Camera is not orhagonal, Dynamic Layout modifications will not work");
		}
	}
	
	public virtual void Update()
	{
		if ( Dynamic || Application.isEditor)
			UpdateOrthoSize();
		
		if ( ScrollBackgroundObject != null )
		{
			//Check state of the box collider if there is one
			
			int state = ButtonUtil.State( ScrollBackgroundObject.gameObject );
			
			if ( state == ButtonUtil.BUTTON_PRESSED )
			{
				isScrolling = true;
				// Press anchors the drag at the pointer's world Y.
				lastScrollY = camera.ScreenToWorldPoint( Input.mousePosition ).y;
			}
			else if ( state == ButtonUtil.BUTTON_RELEASED || state == ButtonUtil.BUTTON_ABORTED )
			{
				isScrolling = false;
			}
			else if ( isScrolling )
			{
				//We are scrolling
				float currentScrollY = camera.ScreenToWorldPoint( Input.mousePosition ).y;
				
				float diffScrollY = currentScrollY - lastScrollY;
				
				// The camera moves opposite to the pointer's world delta, so the content follows
				// the pointer.
				float newY = camera.transform.position.y - diffScrollY;
				camera.transform.position = new Vector3( camera.transform.position.x, newY, camera.transform.position.z );			
				
				//Get the min and max scroll positions
				float maxY = ScrollBackgroundObject.gameObject.transform.position.y + ScrollBackgroundObject.center.y + ScrollBackgroundObject.size.y/2.0f;
				float minY = ScrollBackgroundObject.gameObject.transform.position.y + ScrollBackgroundObject.center.y - ScrollBackgroundObject.size.y/2.0f;
				
				// Clamp the view inside the collider's vertical extent; the bottom check runs
				// last, so it wins when the view is taller than the collider.
				if ( camera.transform.position.y + camera.orthographicSize > maxY )
				{
					float fixedY = maxY - camera.orthographicSize;
					camera.transform.position = new Vector3( camera.transform.position.x, fixedY, camera.transform.position.z );			
				}
				
				if ( camera.transform.position.y - camera.orthographicSize < minY )
				{
					float fixedY = minY + camera.orthographicSize;
					camera.transform.position = new Vector3( camera.transform.position.x, fixedY, camera.transform.position.z);
				}
				
				// Re-read after moving, because the world point under the pointer depends on the
				// camera's position.
				lastScrollY = camera.ScreenToWorldPoint( Input.mousePosition ).y;
			}
		}
	}
	
	
	public virtual void UpdateOrthoSize()
	{
		// Size becomes original × 1.5 / aspect, so the horizontal extent stays fixed. Example:
		// size 10 at aspect 4/3 gives 11.25 and vertChange 1.25; at 3:2 it stays 10.
		camera.orthographicSize = OriginalOrthoSize * ( 1.0f / camera.aspect / (BaseAspectRatioDenominator / BaseAspectRatioNumerator ) );
		vertChange = camera.orthographicSize - OriginalOrthoSize;
		
		if ( TrimFromTopOffScreenOnly )
		{
			// maxHeight is the size the 4:3 aspect would give (1.125 × original). Lowering the
			// camera by the difference pins the view's bottom at originalY − maxHeight, so shorter
			// views lose height only at the top. Example with size 10 at 3:2: trim 1.25.
			float maxHeight = (OriginalOrthoSize * (MaxAspectRatioDenominator / MaxAspectRatioNumerator)) / (BaseAspectRatioDenominator / BaseAspectRatioNumerator );
			
			trimAmount = maxHeight - camera.orthographicSize;
			
			float newY = OriginalYPosition - trimAmount;
			
			Vector3 temp = this.camera.gameObject.transform.position;
			temp.y = newY;
			this.camera.gameObject.transform.position = temp;
		}
	}
}
