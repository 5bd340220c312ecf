/*
 * Draws a number as six digit sprites and can reveal it one digit at a time. Start fills score,
 * from saved per-level sums when SelfCount is set, and shows its digits. StartCount lowers every
 * digit sprite and switches it to the animation "10". Update then advances tick each time more
 * than 0.2 seconds has built up, and Ticky restores one digit per tick, highest place first. At
 * tick 7 the count ends in one of two ways: it updates a high-score display, or, when SendingTofu
 * is set, it converts saved TotalTofu into TotalParts. The other Score_Manager instances
 * referenced here serve only as digit displays refreshed through Restart.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Score_Manager : MonoBehaviour
{
	public PackedSprite sprite1;

	public PackedSprite sprite2;

	public PackedSprite sprite3;

	public PackedSprite sprite4;

	public PackedSprite sprite5;

	public PackedSprite sprite6;

	public bool SelfCount;

	public int WorldNumber = 1;

	public int score;

	/// <summary>
	/// Vertical distance that StartCount moves each digit sprite down and Ticky moves it back up;
	/// both use this one value, so a full count returns every sprite to where it started.
	/// </summary>
	private float change = 0.6f;

	private bool isCounting;

	private float Timer;

	/// <summary>
	/// Reveal step counter: values 1 to 6 each restore one digit in Ticky, and 7 triggers the
	/// end-of-count work in Update.
	/// </summary>
	private int tick;

	public bool SendingTofu;

	public PackedSprite Sprite;

	public SquashStretch SpriteBoing;

	public Score_Manager Score1;

	public Score_Manager Score2;

	public PackedSprite butt;

	public Score_Manager part_napis;

	public Score_Manager HighScore;

	public SquashStretch HighScoreBoing;

	public g_TargetNumber targetNumberScript;

	public PackedSprite HighScoreMark;

	/// <summary>
	/// Totals that Start subtracts the saved completion sums from when SelfCount is set; World2 is
	/// paired with six level keys, World1 with three.
	/// </summary>
	private int World1 = 75;

	private int World2 = 150;

	public virtual void Start()
	{
		// The object is found by name; if none has that name, targetNumberScript keeps its
		// Inspector value, and Update calls ShowNapis on it at the end of a count that is not
		// sending tofu.
		GameObject targetNumberObject = GameObject.Find("g_TargetNumber");
		if (targetNumberObject)
		{
			targetNumberScript = targetNumberObject.GetComponent<g_TargetNumber>();
		}
		if (SelfCount)
		{
			if (WorldNumber == 2)
			{
				int w11sum = UserData.GetInt("World_1_1_CompleteSum");
				int w12sum = UserData.GetInt("World_1_2_CompleteSum");
				int w13sum = UserData.GetInt("World_1_3_CompleteSum");
				int w21sum = UserData.GetInt("World_2_1_CompleteSum");
				int w22sum = UserData.GetInt("World_2_2_CompleteSum");
				int w23sum = UserData.GetInt("World_2_3_CompleteSum");
				// Example: sums of 10, 12, 8, 20, 15 and 5 give 150 - 70 = 80; checked makes an
				// overflowing result throw instead of wrapping.
				score = checked(World2 - w11sum - w12sum - w13sum - w21sum - w22sum - w23sum);
			}
			if (WorldNumber == 1)
			{
				int w11sum = UserData.GetInt("World_1_1_CompleteSum");
				int w12sum = UserData.GetInt("World_1_2_CompleteSum");
				int w13sum = UserData.GetInt("World_1_3_CompleteSum");
				score = checked(World1 - w11sum - w12sum - w13sum);
			}
		}
		tick = 0;
		Timer = 0f;
		isCounting = false;
		// Splits score into decimal places, highest first: 4302 gives 0, 0, 4, 3, 0, 2. Each digit
		// holds exactly one place only for scores from 0 to 999,999.
		int digit1 = score / 100000;
		int digit2 = checked(score - digit1 * 100000) / 10000;
		int digit3 = checked(score - digit1 * 100000 - digit2 * 10000) / 1000;
		int digit4 = checked(score - digit1 * 100000 - digit2 * 10000 - digit3 * 1000) / 100;
		int digit5 = checked(score - digit1 * 100000 - digit2 * 10000 - digit3 * 1000 - digit4 * 100) / 10;
		int digit6 = checked(score - digit1 * 100000 - digit2 * 10000 - digit3 * 1000 - digit4 * 100 - digit5 * 10);
		if (sprite1 != null)
		{
			sprite1.StopAnim();
			// Boo runtime addition with an empty string turns the digit into text, so digit 4
			// plays the animation named "4".
			sprite1.PlayAnim(RuntimeServices.op_Addition(digit1, string.Empty));
		}
		if (sprite2 != null)
		{
			sprite2.StopAnim();
			sprite2.PlayAnim(RuntimeServices.op_Addition(digit2, string.Empty));
		}
		if (sprite3 != null)
		{
			sprite3.StopAnim();
			sprite3.PlayAnim(RuntimeServices.op_Addition(digit3, string.Empty));
		}
		if (sprite4 != null)
		{
			sprite4.StopAnim();
			sprite4.PlayAnim(RuntimeServices.op_Addition(digit4, string.Empty));
		}
		if (sprite5 != null)
		{
			sprite5.StopAnim();
			sprite5.PlayAnim(RuntimeServices.op_Addition(digit5, string.Empty));
		}
		if (sprite6 != null)
		{
			sprite6.StopAnim();
			sprite6.PlayAnim(RuntimeServices.op_Addition(digit6, string.Empty));
		}
	}

	public virtual void StartCount()
	{
		if (sprite1 != null)
		{
			// Each call lowers the sprite again, while Ticky raises it only once per count, so a
			// second StartCount before the reveal finishes leaves the sprite lower than it
			// started.
			Vector3 position = sprite1.transform.position;
			position.y = sprite1.transform.position.y - change;
			sprite1.transform.position = position;
			sprite1.StopAnim();
			sprite1.PlayAnim("10");
		}
		if (sprite2 != null)
		{
			Vector3 position2 = sprite2.transform.position;
			position2.y = sprite2.transform.position.y - change;
			sprite2.transform.position = position2;
			sprite2.StopAnim();
			sprite2.PlayAnim("10");
		}
		if (sprite3 != null)
		{
			Vector3 position3 = sprite3.transform.position;
			position3.y = sprite3.transform.position.y - change;
			sprite3.transform.position = position3;
			sprite3.StopAnim();
			sprite3.PlayAnim("10");
		}
		if (sprite4 != null)
		{
			Vector3 position4 = sprite4.transform.position;
			position4.y = sprite4.transform.position.y - change;
			sprite4.transform.position = position4;
			sprite4.StopAnim();
			sprite4.PlayAnim("10");
		}
		if (sprite5 != null)
		{
			Vector3 position5 = sprite5.transform.position;
			position5.y = sprite5.transform.position.y - change;
			sprite5.transform.position = position5;
			sprite5.StopAnim();
			sprite5.PlayAnim("10");
		}
		if (sprite6 != null)
		{
			Vector3 position6 = sprite6.transform.position;
			position6.y = sprite6.transform.position.y - change;
			sprite6.transform.position = position6;
			sprite6.StopAnim();
			sprite6.PlayAnim("10");
		}
		// Update advances the reveal only while this flag is set.
		isCounting = true;
	}

	/// <summary>
	/// Redraws the digits for the current score without moving sprites or touching the count;
	/// callers set score first, as Update does for HighScore, Score1, Score2 and part_napis.
	/// </summary>
	public virtual void Restart()
	{
		int digit1 = score / 100000;
		int digit2 = checked(score - digit1 * 100000) / 10000;
		int digit3 = checked(score - digit1 * 100000 - digit2 * 10000) / 1000;
		int digit4 = checked(score - digit1 * 100000 - digit2 * 10000 - digit3 * 1000) / 100;
		int digit5 = checked(score - digit1 * 100000 - digit2 * 10000 - digit3 * 1000 - digit4 * 100) / 10;
		int digit6 = checked(score - digit1 * 100000 - digit2 * 10000 - digit3 * 1000 - digit4 * 100 - digit5 * 10);
		if (sprite1 != null)
		{
			sprite1.StopAnim();
			sprite1.PlayAnim(RuntimeServices.op_Addition(digit1, string.Empty));
		}
		if (sprite2 != null)
		{
			sprite2.StopAnim();
			sprite2.PlayAnim(RuntimeServices.op_Addition(digit2, string.Empty));
		}
		if (sprite3 != null)
		{
			sprite3.StopAnim();
			sprite3.PlayAnim(RuntimeServices.op_Addition(digit3, string.Empty));
		}
		if (sprite4 != null)
		{
			sprite4.StopAnim();
			sprite4.PlayAnim(RuntimeServices.op_Addition(digit4, string.Empty));
		}
		if (sprite5 != null)
		{
			sprite5.StopAnim();
			sprite5.PlayAnim(RuntimeServices.op_Addition(digit5, string.Empty));
		}
		if (sprite6 != null)
		{
			sprite6.StopAnim();
			sprite6.PlayAnim(RuntimeServices.op_Addition(digit6, string.Empty));
		}
	}

	/// <summary>
	/// Called once per tick by Update; it recomputes the digits from score and reveals only the
	/// sprite whose index equals tick, so tick 7 and later change nothing here.
	/// </summary>
	public virtual void Ticky()
	{
		int digit1 = score / 100000;
		int digit2 = checked(score - digit1 * 100000) / 10000;
		int digit3 = checked(score - digit1 * 100000 - digit2 * 10000) / 1000;
		int digit4 = checked(score - digit1 * 100000 - digit2 * 10000 - digit3 * 1000) / 100;
		int digit5 = checked(score - digit1 * 100000 - digit2 * 10000 - digit3 * 1000 - digit4 * 100) / 10;
		int digit6 = checked(score - digit1 * 100000 - digit2 * 10000 - digit3 * 1000 - digit4 * 100 - digit5 * 10);
		if (sprite1 != null && tick == 1)
		{
			sprite1.StopAnim();
			sprite1.PlayAnim(RuntimeServices.op_Addition(digit1, string.Empty));
			Vector3 position = sprite1.transform.position;
			position.y = sprite1.transform.position.y + change;
			sprite1.transform.position = position;
		}
		if (sprite2 != null && tick == 2)
		{
			sprite2.StopAnim();
			sprite2.PlayAnim(RuntimeServices.op_Addition(digit2, string.Empty));
			Vector3 position2 = sprite2.transform.position;
			position2.y = sprite2.transform.position.y + change;
			sprite2.transform.position = position2;
		}
		if (sprite3 != null && tick == 3)
		{
			sprite3.StopAnim();
			sprite3.PlayAnim(RuntimeServices.op_Addition(digit3, string.Empty));
			Vector3 position3 = sprite3.transform.position;
			position3.y = sprite3.transform.position.y + change;
			sprite3.transform.position = position3;
		}
		if (sprite4 != null && tick == 4)
		{
			sprite4.StopAnim();
			sprite4.PlayAnim(RuntimeServices.op_Addition(digit4, string.Empty));
			Vector3 position4 = sprite4.transform.position;
			position4.y = sprite4.transform.position.y + change;
			sprite4.transform.position = position4;
		}
		if (sprite5 != null && tick == 5)
		{
			sprite5.StopAnim();
			sprite5.PlayAnim(RuntimeServices.op_Addition(digit5, string.Empty));
			Vector3 position5 = sprite5.transform.position;
			position5.y = sprite5.transform.position.y + change;
			sprite5.transform.position = position5;
		}
		if (sprite6 != null && tick == 6)
		{
			sprite6.StopAnim();
			sprite6.PlayAnim(RuntimeServices.op_Addition(digit6, string.Empty));
			Vector3 position6 = sprite6.transform.position;
			position6.y = sprite6.transform.position.y + change;
			sprite6.transform.position = position6;
		}
	}

	public virtual void Update()
	{
		// The trading screen's send button starts the count; once it runs, the button is not read again.
		if (SendingTofu && !isCounting && ButtonUtil.State(butt.gameObject) == ButtonUtil.BUTTON_RELEASED)
		{
			StartCount();
		}
		if (isCounting)
		{
			Timer += Time.deltaTime;
			// This is true only once more than 0.2 seconds has built up; Timer then drops to zero,
			// discarding the excess frame time, so each step takes at least 0.2 seconds.
			if (!(Timer <= 0.2f))
			{
				Timer = 0f;
				tick = checked(tick + 1);
				Ticky();
				// Tick 7 comes one step after the last digit is shown. The high score is replaced
				// only when this score is strictly greater, so a tie leaves it untouched.
				if (tick == 7 && !SendingTofu)
				{
					targetNumberScript.ShowNapis();
					isCounting = false;
					if (HighScore != null && score > HighScore.score)
					{
						HighScore.score = score;
						HighScore.Restart();
						// The saved Vector3 for the current level picks the mark animation: a y of
						// exactly 4 plays "1", and any other value plays "0".
						float y = UserData.GetVector3(Application.loadedLevelName).y;
						if (y == 4)
						{
							HighScoreMark.StopAnim();
							HighScoreMark.PlayAnim("1");
						}
						else
						{
							HighScoreMark.StopAnim();
							HighScoreMark.PlayAnim("0");
						}
						HighScore.gameObject.active = true;
						Vector3 position = HighScore.gameObject.transform.position;
						position.z = 30;
						HighScore.gameObject.transform.position = position;
						HighScoreMark.gameObject.active = true;
						Vector3 position2 = HighScoreMark.gameObject.transform.position;
						position2.z = 30;
						HighScoreMark.gameObject.transform.position = position2;
						HighScoreBoing.gameObject.active = true;
						HighScoreBoing.Boing();
					}
				}
				if (tick == 7 && SendingTofu)
				{
					Sprite.gameObject.active = true;
					Vector3 position3 = Sprite.gameObject.transform.position;
					position3.z = 15;
					Sprite.gameObject.transform.position = position3;
					int totalTofu = UserData.GetInt("TotalTofu");
					// Integer division rounds down to whole hundreds. For example, 345 tofu
					// converts 300 and saves 45 back; Score1 then shows 300, Score2 shows 3, and
					// TotalParts grows by 3.
					int convertedTofu = checked(totalTofu / 100 * 100);
					UserData.SetInt("TotalTofu", checked(totalTofu - convertedTofu));
					Score1.score = convertedTofu;
					Score1.Restart();
					Score2.score = convertedTofu / 100;
					Score2.Restart();
					int totalParts = UserData.GetInt("TotalParts");
					UserData.SetInt("TotalParts", checked(totalParts + convertedTofu / 100));
					SquashStretch boing = Sprite.GetComponent<SquashStretch>();
					boing.Boing();
					// Hides the send button, then part_napis shows TotalParts as read back from
					// storage after the addition.
					butt.gameObject.active = false;
					part_napis.score = UserData.GetInt("TotalParts");
					part_napis.Restart();
				}
			}
		}
	}
}
