/*
 * Toggle button for one hint level, polled each frame through CheckToggle, which reads press
 * states from ButtonUtil and switches background animations named "h" + level + state. Show resets
 * the button to untoggled and sets its cost text. A disabled button ignores input and UnToggle, so
 * an unaffordable hint can't be selected.
 */
using UnityEngine;

public class HintMenuButton : MonoBehaviour 
{
	public TextMesh TextCost;
	public PackedSprite Background;

	int hintLevel;
	bool isDisabled;
	bool isToggled;

	public virtual void Show(int buttonHintLevel, string label, string cost, bool isButtonDisabled)
	{
		if(Debug.isDebugBuild)
		{
			if(buttonHintLevel < 1 || buttonHintLevel > 3)
				Debug.LogError("Invalid button hint level");
		}
		
		TextCost.renderer.enabled = true;
		Background.Hide(false);
		TextCost.text = cost;
		isDisabled = isButtonDisabled;
		hintLevel = buttonHintLevel;
		isToggled = false;
		
		if(isDisabled)
			SetButtonBcg("disabled");
		else
			SetButtonBcg("up");
	}

	public virtual void Hide()
	{
		TextCost.renderer.enabled = false;
		Background.Hide(true);
	}

	public virtual bool CheckToggle()
	{
		bool toggled = false;
		
		if(!isDisabled)
		{		
			//track mouse states
			int state = ButtonUtil.State(this.gameObject);

			// While held, the button previews the state it will flip to; an aborted press restores
			// the current look. Only a release flips isToggled and reports true.
			if(state == ButtonUtil.BUTTON_PRESSED)
				SetButtonBcg(isToggled? "up" : "down");			//look at the INVERT value
			else if(state == ButtonUtil.BUTTON_ABORTED)
				SetButtonBcg(isToggled? "down" : "up");
			else if(state == ButtonUtil.BUTTON_RELEASED)
			{
				isToggled = !isToggled;
				toggled = true;
			}
		}
		
		return toggled;
	}

	public virtual void UnToggle()
	{
		if(!isDisabled)
		{
			SetButtonBcg("up");
			isToggled = false;
		}
	}

	public virtual bool IsToggled()
	{
		return isToggled;
	}

	public virtual void SetButtonBcg(object state)
	{
		Background.StopAnim();
		// For example, level 2 disabled plays "h2disabled"; before the first Show, hintLevel is 0.
		Background.PlayAnim("h" + hintLevel + state);
	}
}
