/*
 * Shows the position marker as one of three monster variants, playing the animation named by the
 * index 0–2 and sizing the sprite from a width/height table for that index.
 */
using UnityEngine;

public class HintIndicatorPosition : MonoBehaviour 
{
	public virtual void SetupMonster(int monsterNum)
	{
		if(monsterNum < 0 || monsterNum >= 3)
			Debug.LogError("MonsterNum out of range -- should be 0-2");
		
		PackedSprite sprite = gameObject.GetComponent<PackedSprite>();
		sprite.PlayAnim(monsterNum.ToString());
		
		Vector2[] dim = new Vector2[]
		{
			new Vector2(5.0f, 6.625f),
			new Vector2(6.5f, 5.0f),
			new Vector2(8.0f, 5.0f)
		};
		
		sprite.SetSize(dim[monsterNum].x, dim[monsterNum].y );
	}
}
