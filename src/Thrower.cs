/*
 * Runs one shot of a fling game: the player slides a launcher sideways by a bubble, pulls the
 * monster back to aim, and releases to launch this object's rigidbody, while touch drags scroll
 * the camera vertically with inertia. Update sorts touches into Down, Moves, Drag, MoveBackground
 * and Up, using the isMove, isDrag, isDragBcg and move flags. Up, or a timed autoplay in
 * FixedUpdate, calls UpInternal, which stores the launch and sets launch_Phase. The next
 * FixedUpdate applies the force (MonsterLaunchPhase1), and the Update after that does UI, sound
 * and stats (MonsterLaunchPhase2). The end of the shot is decided by the sleep checks and the
 * floor-roll timer, and progress is shared through g_TargetNumber and SceneManager.instance.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using Boo.Lang;
using Boo.Lang.Builtins;

/// <summary>
/// The rigidbody on this GameObject is what gets launched; Monster is moved to follow it during
/// aiming and at launch.
/// </summary>
[System.Serializable]
public class Thrower : MonoBehaviour
{
	/// <summary>
	/// Scales the launch impulse: a full pull of drawDistance gives an impulse whose magnitude
	/// equals speed.
	/// </summary>
	public int speed;

	public AudioClip theClip;

	public bool ignoreSleep;

	public float theVolume;

	/// <summary>
	/// Maximum pull length in world units. Longer pulls are clamped to it, and the pull is divided
	/// by it to get the power fraction.
	/// </summary>
	public float drawDistance;

	public GameObject Second_Monster;

	private Vector3 startVec;

	private bool soundPlayed;

	/// <summary>
	/// Set by UpInternal. While true, new aiming, moving and autoplay steps are refused.
	/// </summary>
	private bool gameInProgress;

	private bool isUp;

	private bool gameEnd;

	private bool loadNext;

	private float timeToLoadNext;

	private GameObject targetNumberObject;

	private g_TargetNumber targetNumberScript;

	private GameObject invisibleFloor;

	private Collider invisibleFloorCollider;

	private PackedSprite monsterSprite;

	private HintMgr hintMgr;

	private Component script;

	public int moveDragLevel;

	private bool isMove;

	private bool isDrag;

	private bool isDragBcg;

	public int endFloorLevel;

	private float cameraOffset;

	/// <summary>
	/// World Y of the touch on the previous touch frame. Update rewrites it on every frame that has
	/// a touch, so MoveBackground scrolls by per-frame deltas.
	/// </summary>
	private float startBcgMoving;

	/// <summary>
	/// Counts how many times the camera intro has been started, skipped or finished.
	/// </summary>
	public int moveCameraCounter;

	private float thisTime;

	private float lastTime;

	private bool move;

	/// <summary>
	/// Inertial scroll speed in world units per second, capped at 200 by MoveBackground and set to
	/// 70 for the glide back toward the monster. Update moves the camera by it until it reaches 0
	/// at a clamp.
	/// </summary>
	private float scroll_speed;

	/// <summary>
	/// Scroll direction: the camera's Y is decreased by dir times the step, so +1 scrolls down and
	/// -1 scrolls up.
	/// </summary>
	private float dir;

	/// <summary>
	/// True while the intro pan from max_Cam down to min_Cam runs; most other camera and touch
	/// handling waits for it to finish.
	/// </summary>
	private bool isCameraSeq;

	private float CameraTimer;

	/// <summary>
	/// Holds the number of objects tagged "tofu", counted once in Start.
	/// </summary>
	private int AllTofusNumber;

	private float BubbleTimer;

	private bool isFirst;

	public GameObject Monster;

	public GameObject Bubble;

	public GameObject Cien;

	public BoxCollider boxCollider;

	private RaycastHit hit;

	/// <summary>
	/// Autoplay tuning: slide speed in X units per second, aim sweep in degrees per second, idle
	/// wait in seconds, and the starting aim angle in degrees.
	/// </summary>
	private static float autoPlayMoveIdealSpeed;

	private static float autoPlayDragIdealSpeed;

	private static float autoPlayIdealWaitTime;

	private static float autoPlayStartAngle;

	/// <summary>
	/// Offset from the grabbing touch to the launcher, so grabbing the bubble off-centre does not
	/// make it jump under the finger.
	/// </summary>
	private Vector3 MoveBubbleVec;

	public PackedSprite Celownik;

	/// <summary>
	/// Seconds since launch, advanced in FixedUpdate. Most end-of-shot UI waits until it passes
	/// 0.5.
	/// </summary>
	public float ShootTimer;

	private bool isCountTime;

	private bool isFingerFollow;

	private Vector3 TouchVec;

	private GameObject myFloor;

	private bool stopTimer;

	public bool CanDrawTrail;

	/// <summary>
	/// Handoff between UpInternal, FixedUpdate (Phase1) and Update (Phase2), so the force is
	/// applied in a physics step before the UI work.
	/// </summary>
	private MonsterLaunchPhase launch_Phase;

	private float launch_PositionX;

	private float launch_Angle;

	private float launch_Power;

	private float launch_Time;

	private int launch_Frame;

	private Vector2 launch_Impulse;

	/// <summary>
	/// Autoplay targets and timings set by AutoPlayStart; autoPlayTargetTime is the launch time
	/// measured from level load.
	/// </summary>
	private float autoPlayTargetPosition;

	private float autoPlayTargetAngle;

	private float autoPlayTargetPower;

	private float autoPlayTargetTime;

	private float autoPlayTargetMoveTime;

	private float autoPlayTargetDragTime;

	private float autoPlayStartPosition;

	private AutoPlayPhase autoPlayPhase;

	private float autoPlayTimer;

	private bool AutoPlayHintOnLoad;

	/// <summary>
	/// Frame-exact autoplay: the target fixed-step index is computed once, then compared with the
	/// fixed steps counted since this component started.
	/// </summary>
	private bool isFirstFixedUpdate;

	private int numFixedUpdateFrames;

	private int targetFixedUpdateFrame;

	/// <summary>
	/// A shot also counts as done once the monsters stay at or below 17 + MaxHeight for
	/// MonsterFloorRollBeforeDoneTime seconds without a break, even if they keep rolling.
	/// </summary>
	public float MonsterFloorRollBeforeDoneTime;

	public float MonsterFloorRollBeforeDoneMaxHeight;

	private float monsterFloorRollBeforeDoneTimer;

	private float monsterFloorRollBeforeDoneMaxMonsterHeight;

	private bool monsterFloorRollBeforeDoneIsMonsterDone;

	private bool monsterIsOnFlatSurface;

	/// <summary>
	/// Field starting values; public ones can still be overridden by values serialized in the
	/// scene.
	/// </summary>
	public Thrower()
	{
		this.speed = 10;
		this.theVolume = 1f;
		this.drawDistance = 1.5f;
		this.timeToLoadNext = float.PositiveInfinity;
		this.moveDragLevel = 60;
		this.endFloorLevel = 50;
		this.dir = 1f;
		this.isCameraSeq = true;
		this.AllTofusNumber = 999;
		this.isFirst = true;
		this.CanDrawTrail = true;
		this.launch_Phase = MonsterLaunchPhase.None;
		this.autoPlayPhase = AutoPlayPhase.None;
		this.isFirstFixedUpdate = true;
		this.MonsterFloorRollBeforeDoneTime = 3.5f;
		this.MonsterFloorRollBeforeDoneMaxHeight = 10f;
	}

	/// <summary>
	/// The autoplay tuning constants are shared by every Thrower.
	/// </summary>
	static Thrower()
	{
		autoPlayMoveIdealSpeed = 10f;
		autoPlayDragIdealSpeed = 20f;
		autoPlayIdealWaitTime = 2f;
		autoPlayStartAngle = -90f;
	}

	public virtual void Awake()
	{
		this.Celownik.gameObject.active = false;
		// Sleep thresholds of 1 let the body sleep once it has nearly stopped, which the done
		// checks rely on. Kinematic mode holds it in place until launch.
		this.rigidbody.sleepVelocity = 1f;
		this.rigidbody.sleepAngularVelocity = 1f;
		this.rigidbody.isKinematic = true;
		this.targetNumberObject = GameObject.Find("g_TargetNumber");
		this.targetNumberScript = this.targetNumberObject.GetComponent<g_TargetNumber>();
		this.invisibleFloor = GameObject.Find("invisiblefloor").gameObject;
		this.hintMgr = this.targetNumberObject.GetComponent<HintMgr>();
		if (this.Second_Monster != null)
		{
			this.targetNumberScript.two_moonsters = true;
		}
		this.CanDrawTrail = true;
		// The static request is copied to this instance and consumed by the first Update after the
		// camera intro.
		if (g_TargetNumber.AutoPlayHintOnLoad)
		{
			this.AutoPlayHintOnLoad = true;
		}
		this.boxCollider = this.Monster.GetComponent<BoxCollider>();
		this.invisibleFloorCollider = this.invisibleFloor.GetComponent<Collider>();
	}

	public virtual void Start()
	{
		AwakeCamera.TrimMinMaxCam();
		Vector3 cameraPosition = Camera.main.transform.position;
		cameraPosition.y = AwakeCamera.max_Cam;
		Camera.main.transform.position = cameraPosition;
		// A stored "MoveCamera" value of 0 plays the intro pan from the top; any other value
		// starts the camera at min_Cam.
		if (UserData.GetInt("MoveCamera") == 0)
		{
			this.isCameraSeq = true;
			this.moveCameraCounter = checked(this.moveCameraCounter + 1);
		}
		else
		{
			this.isCameraSeq = false;
			Vector3 minCameraPosition = Camera.main.transform.position;
			minCameraPosition.y = AwakeCamera.min_Cam;
			Camera.main.transform.position = minCameraPosition;
			this.moveCameraCounter = checked(this.moveCameraCounter + 1);
		}
		this.transform.position = this.targetNumberScript.ShootPosition;
		// A saved position of exactly zero is treated as none saved: the default spot at height 17
		// is used and the intro is forced.
		if (this.transform.position == new Vector3(0f, 0f, 0f))
		{
			this.transform.position = new Vector3(2.9f, 17f, 0f);
			this.isCameraSeq = true;
		}
		this.targetNumberScript.SetMonsterHeight(this.transform.position.y);
		if (this.isFirst)
		{
			GameObject[] tofus = GameObject.FindGameObjectsWithTag("tofu");
			this.AllTofusNumber = tofus.Length;
			this.isFirst = false;
		}
		this.monsterSprite = this.Monster.GetComponentInChildren<PackedSprite>();
		this.targetNumberScript.ShowBackToMenu();
		BoxCollider monsterCollider = this.Monster.GetComponent<BoxCollider>();
		if (monsterCollider != null)
		{
			Vector3 colliderSize = monsterCollider.size;
			// Stretches the monster's collider depth to 30 along Z, leaving X and Y unchanged.
			colliderSize.z = 30f;
			monsterCollider.size = colliderSize;
		}
		// 17 is the height MonsterLaunchPhase1 puts the launcher at, so with the default 10 the
		// roll threshold is 27.
		this.monsterFloorRollBeforeDoneMaxMonsterHeight = 17f + this.MonsterFloorRollBeforeDoneMaxHeight;
	}

	public virtual void Update()
	{
		// Phase1 ran in the previous FixedUpdate, so the rigidbody already has its force when this
		// UI and bookkeeping step runs.
		if (this.launch_Phase == MonsterLaunchPhase.Phase2)
		{
			this.MonsterLaunchPhase2();
			this.launch_Phase = MonsterLaunchPhase.None;
		}
		// Awards the hang-time achievement while the shot timer is above 10 s and the monster has
		// not yet hit the invisible floor hard.
		if (!(this.targetNumberScript.timer <= 10f) && !this.stopTimer && AchievementsManager.instance)
		{
			AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTS.NICE_HANGTIME);
		}
		if (!this.gameInProgress && !this.isDrag)
		{
			// Idle bubble wobble: the phase advances 4 radians per second (period about 1.57 s). X
			// and Y scale move in opposite directions by up to 0.02, and height bobs by up to 0.2
			// under the monster.
			this.BubbleTimer += Time.smoothDeltaTime * 4f;
			float scaleOffset = Mathf.Sin(this.BubbleTimer) * 0.02f;
			float heightOffset = Mathf.Sin(this.BubbleTimer) * 0.2f;
			Vector3 bubbleScale = this.Bubble.transform.localScale;
			bubbleScale.x = 1f + scaleOffset;
			this.Bubble.transform.localScale = bubbleScale;
			bubbleScale = this.Bubble.transform.localScale;
			bubbleScale.y = 1f - scaleOffset;
			this.Bubble.transform.localScale = bubbleScale;
			float bubbleY = this.Monster.transform.position.y - heightOffset;
			Vector3 bubblePosition = this.Bubble.transform.position;
			bubblePosition.y = bubbleY;
			this.Bubble.transform.position = bubblePosition;
		}
		if (this.isCameraSeq)
		{
			// The phase grows by 0.008 per second and each frame moves the camera down by
			// sin(phase) times the camera range, so the pan starts slow and speeds up. After 1 s,
			// each frame's step is about 0.008 of the range.
			this.CameraTimer += Time.deltaTime * 0.008f;
			float cameraY = Camera.main.transform.position.y - Mathf.Sin(this.CameraTimer) * (AwakeCamera.max_Cam - AwakeCamera.min_Cam);
			Vector3 cameraPosition = Camera.main.transform.position;
			cameraPosition.y = cameraY;
			Camera.main.transform.position = cameraPosition;
			// Once the pan passes min_Cam it is clamped there, the play UI and hints appear, and
			// the intro ends for good.
			if (!(Camera.main.transform.position.y >= AwakeCamera.min_Cam))
			{
				this.targetNumberScript.ShowTofuCounter();
				this.targetNumberScript.ShowBackToMenu();
				this.targetNumberScript.ShowPreviousLaunchIndicator();
				this.hintMgr.Enable(true);
				cameraPosition = Camera.main.transform.position;
				cameraPosition.y = AwakeCamera.min_Cam;
				Camera.main.transform.position = cameraPosition;
				this.isCameraSeq = false;
				this.moveCameraCounter = checked(this.moveCameraCounter + 1);
			}
		}
		else
		{
			this.targetNumberScript.ShowTofuCounter();
			if (!this.gameInProgress)
			{
				this.targetNumberScript.ShowPreviousLaunchIndicator();
			}
			if (!this.gameInProgress)
			{
				this.hintMgr.Enable(true);
			}
			if (!(Camera.main.transform.position.y <= AwakeCamera.max_Cam))
			{
				Vector3 cameraPosition = Camera.main.transform.position;
				cameraPosition.y = AwakeCamera.max_Cam;
				Camera.main.transform.position = cameraPosition;
			}
			if (!(Camera.main.transform.position.y >= AwakeCamera.min_Cam))
			{
				Vector3 cameraPosition = Camera.main.transform.position;
				cameraPosition.y = AwakeCamera.min_Cam;
				Camera.main.transform.position = cameraPosition;
			}
			if (this.gameInProgress && !this.gameEnd)
			{
				// The floor-roll timer only runs between launch and the end of the shot.
				this.UpdateMonsterFloorRoll(Time.deltaTime);
			}
			// After the shot ends and the first monster sleeps, it is frozen and set back to its
			// idle animation.
			if (this.gameEnd && this.IsFirstMonsterDone() && !this.rigidbody.isKinematic)
			{
				this.rigidbody.isKinematic = true;
				this.monsterSprite.StopAnim();
				this.monsterSprite.PlayAnim("Idle");
			}
			if (this.gameEnd && this.rigidbody.isKinematic)
			{
				// Eases the rotation's Z component toward the band from -0.03 to 0.03 at 2.4 per
				// second, so the frozen monster settles roughly upright.
				float rotationSpeed = 2.4f;
				if (!(this.transform.rotation.z >= -0.03f))
				{
					float rotationZ = this.transform.rotation.z + rotationSpeed * Time.deltaTime;
					Quaternion rotation = this.transform.rotation;
					rotation.z = rotationZ;
					this.transform.rotation = rotation;
				}
				if (!(this.transform.rotation.z <= 0.03f))
				{
					float rotationZ = this.transform.rotation.z - rotationSpeed * Time.deltaTime;
					Quaternion rotation = this.transform.rotation;
					rotation.z = rotationZ;
					this.transform.rotation = rotation;
				}
			}
			if (this.gameEnd && !this.isUp)
			{
				this.isUp = true;
			}
			if (this.AutoPlayHintOnLoad)
			{
				// Runs here, after the intro, so the hinted autoplay starts only once the camera
				// has reached its play position.
				this.AutoPlayStart(this.hintMgr.Hint2Position, this.hintMgr.Hint2Angle, this.hintMgr.Hint2Power, this.hintMgr.Hint2Time);
				this.AutoPlayHintOnLoad = false;
			}
			if (this.autoPlayPhase != AutoPlayPhase.None)
			{
				this.AutoPlayUpdate();
			}
			if (InputManager.instance.hasTouchEvent())
			{
				// Player input is ignored while autoplay runs or the game menu shows; the
				// startBcgMoving update below still happens.
				if (this.autoPlayPhase == AutoPlayPhase.None && !this.targetNumberScript.GameMenuIsShowing)
				{
					if (InputManager.instance.touchBegan())
					{
						this.Down();
					}
					else if (InputManager.instance.touchMoved())
					{
						if (this.isMove)
						{
							this.Moves();
						}
						else if (this.isDrag)
						{
							this.Drag();
						}
						else if (this.isDragBcg || this.move)
						{
							this.MoveBackground();
						}
					}
					else if (InputManager.instance.touchEnded())
					{
						// Releasing before any launch saves the launcher spot, so Start can
						// restore it after a reload.
						this.Up();
						if (!SceneManager.instance.isGameplayActive)
						{
							this.SavePosition();
						}
					}
				}
				Vector3 touchWorldPosition = Camera.main.ScreenToWorldPoint(InputManager.instance.touchPosition());
				this.startBcgMoving = touchWorldPosition.y;
			}
			else if (SceneManager.instance.isFinger && !SceneManager.instance.isSmooth)
			{
				SceneManager.instance.isFinger = false;
				SceneManager.instance.isSmooth = true;
				this.scroll_speed = 70f;
				if (!(this.Monster.transform.position.y <= Camera.main.transform.position.y))
				{
					this.dir = -1f;
				}
				else
				{
					this.dir = 1f;
				}
			}
		}
		// While isFinger is set, camera dragging continues even though the normal touch routing is
		// blocked during flight.
		if (SceneManager.instance.isFinger)
		{
			this.MoveBackground();
		}
		else if (!this.move || SceneManager.instance.isSmooth)
		{
			if (!(this.scroll_speed <= 0f))
			{
				float cameraY = Camera.main.transform.position.y - this.dir * this.scroll_speed * Time.smoothDeltaTime;
				Vector3 cameraPosition = Camera.main.transform.position;
				cameraPosition.y = cameraY;
				Camera.main.transform.position = cameraPosition;
				// When gliding up toward the monster, the glide stops at the monster's height, or
				// at max_Cam if that is lower. In every other case max_Cam is the limit.
				float maxCameraY = (!SceneManager.instance.isSmooth) ? AwakeCamera.max_Cam : ((!(this.dir != -1f)) ? Mathf.Min(this.Monster.transform.position.y, AwakeCamera.max_Cam) : AwakeCamera.max_Cam);
				if (!(Camera.main.transform.position.y <= maxCameraY))
				{
					cameraPosition = Camera.main.transform.position;
					cameraPosition.y = maxCameraY;
					Camera.main.transform.position = cameraPosition;
					SceneManager.instance.isSmooth = false;
					this.scroll_speed = 0f;
				}
				if (!(Camera.main.transform.position.y >= AwakeCamera.min_Cam))
				{
					SceneManager.instance.isSmooth = false;
					this.scroll_speed = 0f;
					cameraPosition = Camera.main.transform.position;
					cameraPosition.y = AwakeCamera.min_Cam;
					Camera.main.transform.position = cameraPosition;
				}
			}
		}
		// The shot ends once, after 0.5 s of flight, when both monsters are done. Setting gameEnd
		// changes camera, timer and button handling.
		if (SceneManager.instance.isThrow && this.IsGameplayDone() && !(this.ShootTimer <= 0.5f) && !this.soundPlayed)
		{
			this.soundPlayed = true;
			this.gameEnd = true;
		}
		// While the body is still moving after 0.5 s, the retry button stays offered.
		if (SceneManager.instance.isThrow && !(this.ShootTimer <= 0.5f) && !this.rigidbody.IsSleeping() && !this.gameEnd && !this.loadNext)
		{
			this.targetNumberScript.ShowRetryButton();
		}
		// Offers the next-level button once the count reaches the target, until the shot ends or a
		// load is pending.
		if (this.targetNumberScript.LocalTofuCounter >= this.targetNumberScript.targetNumber && !(this.ShootTimer <= 0.5f) && !this.loadNext && !this.gameEnd)
		{
			this.targetNumberScript.ShowNextButton();
		}
		if (this.gameEnd && !(this.ShootTimer <= 0.5f))
		{
			this.targetNumberScript.ShowFrame();
		}
	}

	public virtual void FixedUpdate()
	{
		// With ignoreSleep the body is woken on every physics step, so sleep never ends the shot
		// and only the floor-roll timer can.
		if (this.ignoreSleep && this.gameObject.rigidbody.IsSleeping())
		{
			this.gameObject.rigidbody.WakeUp();
		}
		if (this.isCountTime)
		{
			// Inside FixedUpdate, Time.deltaTime is the fixed step, so the timer advances in whole
			// physics steps.
			this.ShootTimer += Time.deltaTime;
			this.targetNumberScript.timer = this.ShootTimer;
		}
		if (this.autoPlayPhase == AutoPlayPhase.Waiting)
		{
			if (this.isFirstFixedUpdate)
			{
				// The target step is found by truncating: a 3 s target at a 0.02 s step gives 150.
				// It is computed only once per component, because isFirstFixedUpdate is never
				// reset.
				this.targetFixedUpdateFrame = checked((int)(this.autoPlayTargetTime / Time.fixedDeltaTime));
				this.isFirstFixedUpdate = false;
			}
			if (this.numFixedUpdateFrames >= this.targetFixedUpdateFrame)
			{
				if (this.numFixedUpdateFrames > this.targetFixedUpdateFrame)
				{
					GameDebugText.LogWarning(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Autoplay late -- target frame: ", this.targetFixedUpdateFrame), ", cur frame: "), this.numFixedUpdateFrames));
				}
				// The launch uses the exact target values rather than the last animated aim, so a
				// replay matches the recorded launch.
				this.UpInternal(this.autoPlayTargetPosition, this.autoPlayTargetAngle, this.autoPlayTargetPower);
				this.autoPlayPhase = AutoPlayPhase.None;
			}
		}
		this.numFixedUpdateFrames = checked(this.numFixedUpdateFrames + 1);
		if (this.launch_Phase == MonsterLaunchPhase.Phase1)
		{
			// Applying the force here keeps it inside a physics step; Phase2 then runs in the
			// following Update.
			this.MonsterLaunchPhase1();
			this.launch_Phase = MonsterLaunchPhase.Phase2;
		}
		// The shot timer stops once every target is counted, or after the shot has ended; it runs
		// past 0.5 s first, since the end of the shot waits for that.
		if (this.targetNumberScript.LocalTofuCounter == this.targetNumberScript.AllTofusNumber && this.isCountTime && !(this.ShootTimer <= 0.5f))
		{
			this.isCountTime = false;
		}
		if (this.gameEnd && !(this.ShootTimer <= 0.5f))
		{
			this.isCountTime = false;
		}
	}

	public virtual void AutoPlayStart(float targetPosition, float targetAngle, float targetPower, float targetTime)
	{
		this.autoPlayStartPosition = this.transform.position.x;
		this.autoPlayTargetPosition = targetPosition;
		this.autoPlayTargetAngle = targetAngle;
		this.autoPlayTargetPower = targetPower;
		this.autoPlayTargetTime = targetTime;
		this.autoPlayTargetMoveTime = Mathf.Abs(this.autoPlayTargetPosition - this.autoPlayStartPosition) / Thrower.autoPlayMoveIdealSpeed;
		this.autoPlayTargetDragTime = Mathf.Abs(this.autoPlayTargetAngle - Thrower.autoPlayStartAngle) / Thrower.autoPlayDragIdealSpeed;
		float remainingTime = Mathf.Max(targetTime - Time.timeSinceLevelLoad, 0f);
		if (remainingTime != 0f)
		{
			float idealTime = this.autoPlayTargetMoveTime + this.autoPlayTargetDragTime + Thrower.autoPlayIdealWaitTime;
			if (!(remainingTime >= idealTime))
			{
				float timeScale = remainingTime / idealTime;
				this.autoPlayTargetMoveTime *= timeScale;
				this.autoPlayTargetDragTime *= timeScale;
			}
		}
		this.isMove = true;
		this.isDrag = false;
		this.autoPlayTimer = 0f;
		this.autoPlayPhase = AutoPlayPhase.Moving;
	}

	public virtual void AutoPlayUpdate()
	{
		if (!this.gameInProgress)
		{
			if (this.autoPlayPhase == AutoPlayPhase.Moving)
			{
				if (!(this.autoPlayTimer < this.autoPlayTargetMoveTime))
				{
					this.MovesExplicit(this.autoPlayTargetPosition);
					// Arriving at the target spot marks gameplay active and switches to aiming, as
					// touching the monster would.
					SceneManager.instance.isGameplayActive = true;
					this.isMove = false;
					this.isDrag = true;
					this.autoPlayTimer -= this.autoPlayTargetMoveTime;
					this.autoPlayPhase = AutoPlayPhase.Dragging;
				}
				else
				{
					this.MovesExplicit(Mathf.Lerp(this.autoPlayStartPosition, this.autoPlayTargetPosition, this.autoPlayTimer / this.autoPlayTargetMoveTime));
					this.autoPlayTimer += Time.deltaTime;
				}
			}
			else if (this.autoPlayPhase == AutoPlayPhase.Dragging)
			{
				if (!(this.autoPlayTimer < this.autoPlayTargetDragTime))
				{
					this.autoPlayTimer -= this.autoPlayTargetDragTime;
					this.autoPlayPhase = AutoPlayPhase.Waiting;
					this.autoPlayTimer = 0f;
				}
				else
				{
					// The aim sweeps linearly from -90 degrees and zero power to the target angle
					// and power. The timer is advanced after use, so the first frame shows the
					// starting pose.
					this.DragExplicit(Mathf.Lerp(Thrower.autoPlayStartAngle, this.autoPlayTargetAngle, this.autoPlayTimer / this.autoPlayTargetDragTime), Mathf.Lerp(0f, this.autoPlayTargetPower, this.autoPlayTimer / this.autoPlayTargetDragTime));
					this.autoPlayTimer += Time.deltaTime;
				}
			}
		}
	}

	public virtual void Down()
	{
		Vector3 touchWorldPosition = default(Vector3);
		if (!this.gameInProgress && this.autoPlayPhase == AutoPlayPhase.None && !this.targetNumberScript.GameMenuIsShowing)
		{
			this.isMove = false;
			this.isDrag = false;
			touchWorldPosition = Camera.main.ScreenToWorldPoint(InputManager.instance.touchPosition());
			if (Physics.Raycast(Camera.main.ScreenPointToRay(InputManager.instance.touchPosition()), out this.hit))
			{
				if (this.hit.collider.gameObject == this.Monster)
				{
					this.isDrag = true;
					SceneManager.instance.isGameplayActive = true;
					this.startVec = InputManager.instance.touchPosition();
				}
				else if (this.hit.collider.gameObject == this.Bubble)
				{
					this.isMove = true;
					this.MoveBubbleVec = this.transform.position - touchWorldPosition;
					this.Moves();
				}
				else
				{
					this.move = true;
					this.isDragBcg = true;
					this.startBcgMoving = touchWorldPosition.y;
					this.lastTime = Time.fixedTime;
				}
			}
			else
			{
				this.move = true;
				this.isDragBcg = true;
				this.startBcgMoving = touchWorldPosition.y;
				this.lastTime = Time.fixedTime;
			}
		}
		else if (InputManager.instance.hasTouchEvent())
		{
			// Here touchWorldPosition is still the default, but Update replaces startBcgMoving
			// with the real touch Y later in the same frame.
			SceneManager.instance.isFinger = true;
			this.move = true;
			this.isDragBcg = true;
			this.startBcgMoving = touchWorldPosition.y;
			this.lastTime = Time.fixedTime;
		}
		else
		{
			SceneManager.instance.isFinger = false;
		}
	}

	public virtual void Drag()
	{
		if (!this.targetNumberScript.GameMenuIsShowing)
		{
			Vector3 touchWorldPosition = Camera.main.ScreenToWorldPoint(InputManager.instance.touchPosition());
			Vector3 offset = touchWorldPosition - this.transform.position;
			Vector2 offset2D = new Vector2(offset.x, offset.y);
			float angle = 0f;
			if (!(offset2D.magnitude <= 1.1920929E-07f))
			{
				angle = Mathf.Atan2(offset.y, offset.x) * 57.29578f;
			}
			this.DragInternal(angle, offset2D);
		}
	}

	public virtual void DragExplicit(float angle, float power)
	{
		float radians = 0.01745329f * angle;
		Vector2 dist2D = new Vector2(Mathf.Cos(radians), Mathf.Sin(radians)) * power;
		this.DragInternal(angle, dist2D);
	}

	public virtual void DragInternal(float angle, Vector2 dist2D)
	{
		if (!(dist2D.magnitude <= this.drawDistance))
		{
			dist2D *= this.drawDistance / dist2D.magnitude;
		}
		this.hintMgr.Notify(this.transform.position.x, angle, dist2D.magnitude);
		if (GameDebug.ShowMonsterLaunchInfo)
		{
			GameDebugText.UpdateValue("Monster", RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("pos: ", this.transform.position.x), ", angle: "), angle), ", pow: "), dist2D.magnitude));
		}
		float monsterX = this.transform.position.x + dist2D.x;
		Vector3 monsterPosition = this.Monster.transform.position;
		monsterPosition.x = monsterX;
		this.Monster.transform.position = monsterPosition;
		float monsterY = this.transform.position.y + dist2D.y;
		monsterPosition = this.Monster.transform.position;
		monsterPosition.y = monsterY;
		this.Monster.transform.position = monsterPosition;
		this.Monster.transform.eulerAngles = new Vector3(0f, 0f, angle + 90f);
		this.Celownik.gameObject.active = true;
		this.Celownik.transform.eulerAngles = new Vector3(0f, 0f, angle + 90f);
	}

	public virtual void Moves()
	{
		if (!this.targetNumberScript.GameMenuIsShowing)
		{
			Vector3 touchWorldPosition = Camera.main.ScreenToWorldPoint(InputManager.instance.touchPosition());
			touchWorldPosition.x = Mathf.Min(Mathf.Max(touchWorldPosition.x + this.MoveBubbleVec.x, -16f), 22f);
			this.MovesInternal(touchWorldPosition.x);
		}
	}

	public virtual void SavePosition()
	{
		this.targetNumberScript.ShootPosition = this.transform.position;
	}

	public virtual void MovesExplicit(float position)
	{
		this.MovesInternal(position);
	}

	public virtual void MovesInternal(float position)
	{
		Vector3 throwerPosition = this.transform.position;
		throwerPosition.x = position;
		this.transform.position = throwerPosition;
		this.hintMgr.Notify(this.transform.position.x, 0f, 0f);
		if (GameDebug.ShowMonsterLaunchInfo)
		{
			GameDebugText.UpdateValue("Monster", RuntimeServices.op_Addition("pos: ", this.transform.position.x));
		}
	}

	public virtual void Up()
	{
		if (!this.targetNumberScript.GameMenuIsShowing)
		{
			Vector3 touchWorldPosition = Camera.main.ScreenToWorldPoint(InputManager.instance.touchPosition());
			Vector3 offset = touchWorldPosition - this.transform.position;
			Vector2 offset2D = new Vector2(offset.x, offset.y);
			float angle = 0f;
			float power = offset2D.magnitude;
			if (!(power <= 1.1920929E-07f))
			{
				angle = Mathf.Atan2(offset.y, offset.x) * 57.29578f;
			}
			if (SceneManager.instance.isGameplayActive && !this.gameInProgress && !this.isMove && this.isDrag)
			{
				this.UpInternal(this.transform.position.x, angle, power);
			}
			this.isDragBcg = false;
			this.move = false;
			this.isMove = false;
			if (InputManager.instance.hasTouchEvent())
			{
				Vector3 releaseWorldPosition = Camera.main.ScreenToWorldPoint(InputManager.instance.touchPosition());
				this.startBcgMoving = releaseWorldPosition.y;
			}
		}
	}

	public virtual void UpInternal(float positionX, float angle, float power)
	{
		this.launch_PositionX = positionX;
		this.launch_Angle = angle;
		this.launch_Power = power;
		float clampedPower = Mathf.Clamp(power, 0f, this.drawDistance);
		float radians = 0.017453292f * angle;
		this.launch_Impulse = new Vector2(Mathf.Cos(radians), Mathf.Sin(radians));
		this.launch_Impulse = -(this.launch_Impulse * clampedPower / this.drawDistance * this.speed);
		this.isDrag = false;
		this.gameInProgress = true;
		SceneManager.instance.isThrow = true;
		this.launch_Phase = MonsterLaunchPhase.Phase1;
	}

	public virtual void MonsterLaunchPhase1()
	{
		this.ShootTimer = 0f;
		this.isCountTime = true;
		Vector3 throwerPosition = this.transform.position;
		throwerPosition.x = this.launch_PositionX;
		this.transform.position = throwerPosition;
		throwerPosition = this.transform.position;
		throwerPosition.y = 17f;
		this.transform.position = throwerPosition;
		float monsterX = this.transform.position.x;
		Vector3 monsterPosition = this.Monster.transform.position;
		monsterPosition.x = monsterX;
		this.Monster.transform.position = monsterPosition;
		float monsterY = this.transform.position.y;
		monsterPosition = this.Monster.transform.position;
		monsterPosition.y = monsterY;
		this.Monster.transform.position = monsterPosition;
		this.Monster.transform.eulerAngles = default(Vector3);
		this.rigidbody.transform.eulerAngles = new Vector3(0f, 0f, this.launch_Angle + 90f);
		Vector3 colliderSize = this.boxCollider.size;
		colliderSize.x = 0f;
		this.boxCollider.size = colliderSize;
		colliderSize = this.boxCollider.size;
		colliderSize.y = 0f;
		this.boxCollider.size = colliderSize;
		colliderSize = this.boxCollider.size;
		colliderSize.z = 0f;
		this.boxCollider.size = colliderSize;
		this.rigidbody.isKinematic = false;
		this.rigidbody.AddForce(this.launch_Impulse.x, this.launch_Impulse.y, 0f);
		Trail trail = this.GetComponent<Trail>();
		if (trail != null)
		{
			trail.SetLaunchDirection(this.launch_Impulse);
		}
		Vector3 floorPosition = this.invisibleFloor.transform.position;
		// Raises the invisible floor to 6.5 for the flight; hard hits on it stop the hang-time
		// timer in OnCollisionEnter.
		floorPosition.y = 6.5f;
		this.invisibleFloor.transform.position = floorPosition;
		this.launch_Time = Time.timeSinceLevelLoad;
		// Records the physics step of the launch, on the same counter autoplay uses to time its
		// release.
		this.launch_Frame = this.numFixedUpdateFrames;
		this.Bubble.active = false;
	}

	public virtual void MonsterLaunchPhase2()
	{
		this.Celownik.gameObject.active = false;
		this.hintMgr.Enable(false);
		this.targetNumberScript.HidePreviousLaunchIndicator();
		this.targetNumberScript.SetPreviousLaunchIndicator(this.launch_PositionX, this.launch_Angle);
		if (GameDebug.ShowMonsterLaunchInfo)
		{
			GameDebugText.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Launched!: pos: ", this.launch_PositionX), ", angle: "), this.launch_Angle), ", pow: "), this.launch_Power), ", frame: "), this.launch_Frame));
		}
		this.targetNumberScript.SetLaunchData(this.launch_PositionX, this.launch_Angle, this.launch_Power, this.launch_Time);
		if (!(this.launch_Impulse.y >= 0f) && AchievementsManager.instance != null)
		{
			AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTS.YOU_RE_DOING_IT_WRONG);
		}
		this.Cien.active = false;
		SoundManager.PlayOnce(this.theClip, this.theVolume, 1);
		this.ResetMonsterFloorRoll();
		if ((this.targetNumberScript.ShootCount = checked(this.targetNumberScript.ShootCount + 1)) == 500 && AchievementsManager.instance != null)
		{
			AchievementsManager.instance.SetAchievementCompleted(ACHIEVEMENTS.TRIGGER_HAPPY);
		}
		this.monsterSprite.PlayAnim("Fly");
	}

	public virtual void MoveBackground()
	{
		if (InputManager.instance.hasTouchEvent() && !this.targetNumberScript.GameMenuIsShowing)
		{
			Vector3 touchWorldPosition = Camera.main.ScreenToWorldPoint(InputManager.instance.touchPosition());
			this.thisTime = Time.fixedTime;
			float elapsed = this.thisTime - this.lastTime;
			this.lastTime = this.thisTime;
			float deltaY = touchWorldPosition.y - this.startBcgMoving;
			this.scroll_speed = Mathf.Abs(deltaY / elapsed);
			if (!(this.scroll_speed <= 200f))
			{
				this.scroll_speed = 200f;
			}
			if (!(deltaY <= 0f))
			{
				this.dir = 1f;
			}
			if (!(deltaY >= 0f))
			{
				this.dir = -1f;
			}
			float cameraY = Camera.main.transform.position.y - deltaY;
			Vector3 cameraPosition = Camera.main.transform.position;
			cameraPosition.y = cameraY;
			Camera.main.transform.position = cameraPosition;
			if (!(Camera.main.transform.position.y <= AwakeCamera.max_Cam))
			{
				cameraPosition = Camera.main.transform.position;
				cameraPosition.y = AwakeCamera.max_Cam;
				Camera.main.transform.position = cameraPosition;
			}
			if (!(Camera.main.transform.position.y >= AwakeCamera.min_Cam))
			{
				cameraPosition = Camera.main.transform.position;
				cameraPosition.y = AwakeCamera.min_Cam;
				Camera.main.transform.position = cameraPosition;
			}
		}
	}

	public virtual bool AreMonstersDone()
	{
		bool done = this.rigidbody.IsSleeping();
		if (done)
		{
			done = this.Second_Monster == null;
			if (!done)
			{
				done = this.Second_Monster.transform.parent != null;
				if (done)
				{
					done = this.Second_Monster.transform.parent.parent != null;
				}
			}
			if (!done)
			{
				done = this.Second_Monster.rigidbody.IsSleeping();
			}
		}
		return done;
	}

	public virtual void OnCollisionEnter(Collision collision)
	{
		// Any impact faster than 1 during a throw stops the trail; one on the invisible floor also
		// stops the hang-time check.
		if (SceneManager.instance.isThrow && !(collision.relativeVelocity.magnitude <= 1f))
		{
			this.CanDrawTrail = false;
		}
		if (SceneManager.instance.isThrow && !(collision.relativeVelocity.magnitude <= 1f) && collision.collider == this.invisibleFloorCollider)
		{
			this.stopTimer = true;
		}
	}

	public virtual void ResetMonsterFloorRoll()
	{
		this.monsterFloorRollBeforeDoneIsMonsterDone = false;
		this.monsterFloorRollBeforeDoneTimer = 0f;
	}

	public virtual void UpdateMonsterFloorRoll(float deltaTime)
	{
		if (!this.monsterFloorRollBeforeDoneIsMonsterDone)
		{
			if ((this.transform.position.y <= this.monsterFloorRollBeforeDoneMaxMonsterHeight || this.rigidbody.IsSleeping()) && (this.Second_Monster == null || this.Second_Monster.transform.position.y <= this.monsterFloorRollBeforeDoneMaxMonsterHeight || this.Second_Monster.rigidbody.IsSleeping()))
			{
				this.monsterFloorRollBeforeDoneTimer += deltaTime;
				if (!(this.monsterFloorRollBeforeDoneTimer < this.MonsterFloorRollBeforeDoneTime))
				{
					this.monsterFloorRollBeforeDoneIsMonsterDone = true;
				}
				return;
			}
			this.monsterFloorRollBeforeDoneTimer = 0f;
		}
	}

	public virtual bool IsFirstMonsterDone()
	{
		bool done = this.rigidbody.IsSleeping();
		if (done)
		{
			done = !this.ignoreSleep;
		}
		return done;
	}

	public virtual bool IsSecondMonsterDone()
	{
		bool done = this.Second_Monster == null;
		if (!done)
		{
			done = this.Second_Monster.rigidbody.IsSleeping();
			if (done)
			{
				done = !this.ignoreSleep;
			}
		}
		if (!done)
		{
			done = this.Second_Monster.transform.parent != null;
			if (done)
			{
				done = this.Second_Monster.transform.parent.parent != null;
			}
		}
		return done;
	}

	public virtual bool IsGameplayDone()
	{
		bool done = this.IsFirstMonsterDone();
		if (!done)
		{
			done = this.monsterFloorRollBeforeDoneIsMonsterDone;
		}
		if (done)
		{
			done = this.IsSecondMonsterDone();
		}
		return done;
	}
}
