using System;
using UnityEngine;
/// <summary>
/// Plays one ending movie when released, once the player's parts reach partsNeeded. The sprite shows
/// "Locked" or "UnLocked"; Reload reads the parts again.
/// </summary>
[Serializable]
public class button_play_movie : MonoBehaviour
{
    public GameObject hitObject;
    public PackedSprite sprite;
    public string movieName = "outro1.mp4";
    public int partsNeeded = 100;
    public int achievementNumber = (int)ACHIEVEMENTS.HAPPILY_EVER_AFTER;
    private bool isUnlocked;
    public virtual void Start()
    {
        Reload();
    }
    
    public virtual void Reload()
    {
        isUnlocked = UserData.GetInt("TotalParts") >= partsNeeded;
        sprite.StopAnim();
        sprite.PlayAnim(isUnlocked ? "UnLocked" : "Locked");
    }
    
    public virtual void Update()
    {
        if (ButtonUtil.State(hitObject) == ButtonUtil.BUTTON_RELEASED && isUnlocked)
        {
            MovieUtils.PlayEnding(movieName, achievementNumber);
        }
    }
    
    public virtual void Main()
    {
    }
}
