/*
 * Bobs a collectible tofu up and down and scores it the first time something other than its own
 * bubble collider enters its trigger. Start finds the shared g_TargetNumber counters and fixes the
 * base position, and FixedUpdate bobs the tofu around it. OnTriggerEnter updates the counters and
 * the scene-wide multiplier, then sets start so the next Update plays the sound and hit animation.
 * counted ensures each tofu scores at most once.
 */
using System;
using UnityEngine;

[Serializable]
public class ColliderObj : MonoBehaviour
{
    /// <summary>
    /// 1 for a plain tofu. A value of 2 hides Xx at Start, bobs at half speed, skips the random hit
    /// rotation and multiplies localMultiplier.
    /// </summary>
    public int ScoreMultiplier;

    private GameObject[] tofus;

    private int allTofus;

    private float myYPosition;

    private float myXPosition;

    public float particleDuration;

    private bool counted;

    private float TofuTimer;

    public GameObject Bubble;

    public SphereCollider BubbleCollider;

    public AudioClip theClip;

    public AudioClip BonusSound;

    private bool start;

    public float theVolume;

    public PackedSprite Packed;

    public PackedSprite Xx;

    private SquashStretch XxBoing;

    private g_TargetNumber targetNumber;

    public ColliderObj()
    {
        ScoreMultiplier = 1;
        particleDuration = 2f;
        theVolume = 1;
    }

    public virtual void Start()
    {
        var targetNumberObject = GameObject.Find("g_TargetNumber");
        targetNumber = targetNumberObject.GetComponent<g_TargetNumber>();
        if (Bubble != null)
        {
            BubbleCollider = Bubble.GetComponent<SphereCollider>();
        }
        if (Xx != null)
        {
            XxBoing = Xx.GetComponent<SquashStretch>();
        }
        start = false;
        counted = false;
        var rotation = gameObject.transform.rotation;
        rotation.y = 0;
        gameObject.transform.rotation = rotation;
        if (ScoreMultiplier == 2)
        {
            Xx.gameObject.active = false;
        }
        myXPosition = transform.position.x;
        myYPosition = transform.position.y;
        // Seeding the sine phase from the position gives tofus at different spots different bob
        // phases. For example, at (2, 3) the phase starts at 3 + 2*3 = 9.
        TofuTimer = transform.position.y + transform.position.x * transform.position.y;
        Packed.StopAnim();
        Packed.PlayAnim("0");
    }

    public virtual void FixedUpdate()
    {
        if (ScoreMultiplier == 2)
        {
            // The phase advances 2 or 4 radians per second. The tofu bobs 0.3 above and below its
            // starting y, and x is pinned back each step.
            TofuTimer += Time.smoothDeltaTime * 2;
        }
        else
        {
            TofuTimer += Time.smoothDeltaTime * 4;
        }
        var position = transform.position;
        position.x = myXPosition;
        transform.position = position;
        var y = myYPosition + Mathf.Sin(TofuTimer) * 0.3f;
        var position2 = transform.position;
        position2.y = y;
        transform.position = position2;
    }

    public virtual void Update()
    {
        if (start)
        {
            // Random.Range with ints excludes the upper bound, so plain tofus get a z angle from 0
            // to 179 degrees.
            var randomRotation = Quaternion.identity;
            randomRotation.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 180));
            if (ScoreMultiplier != 2)
            {
                var rotation = Packed.gameObject.transform.eulerAngles;
                rotation.z = randomRotation.eulerAngles.z;
                Packed.gameObject.transform.eulerAngles = rotation;
            }
            SoundManager.PlayOnce(theClip, theVolume, SceneManager.instance.m_Pitch);
            Packed.StopAnim();
            Packed.PlayAnim("1");
            start = false;
        }
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (!counted)
        {
            // Any collider counts when there is no bubble. When there is one, its own collider
            // does not trigger the hit.
            var isValidHit = Bubble == null;
            if (!isValidHit)
            {
                isValidHit = other != BubbleCollider;
            }
            if (isValidHit)
            {
                start = true;
                counted = true;
                targetNumber.LocalTofuCounter = targetNumber.LocalTofuCounter + 1;
                // The counter is added before the multiplier changes. Starting from
                // localMultiplier 1, a multiplier-2 tofu adds 2 and raises the multiplier to 2; a
                // plain tofu after it adds 2 and leaves the multiplier at 2.
                targetNumber.MultiTofuCounter = targetNumber.MultiTofuCounter + ScoreMultiplier * SceneManager.instance.localMultiplier;
                SceneManager.instance.localMultiplier = SceneManager.instance.localMultiplier * ScoreMultiplier;
                SceneManager.instance.Multi();
                if (ScoreMultiplier > 1)
                {
                    targetNumber.LocalFatTofuCounter = targetNumber.LocalFatTofuCounter + 1;
                    Xx.gameObject.active = true;
                    Xx.StopAnim();
                    // The animation name is the new multiplier as text, for example "4" after two
                    // multiplier-2 tofus in one run of the multiplier.
                    Xx.PlayAnim("" + SceneManager.instance.localMultiplier);
                    XxBoing.Boing();
                    targetNumber.Fat3Counter = targetNumber.Fat3Counter + 1;
                    // The achievement is for three multiplier tofus in a row; any plain tofu resets
                    // the streak.
                    if (targetNumber.Fat3Counter == 3 && AchievementsManager.instance)
                    {
                        AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTS.TRIPLE_PLAY);
                    }
                }
                else
                {
                    targetNumber.Fat3Counter = 0;
                }
            }
        }
    }

    public virtual void Main()
    {
    }
}
