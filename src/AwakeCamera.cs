/*
 * Keeps the main camera's height inside a band while a throw is in progress, moving it to the
 * target's height clamped to that band. It also starts the scene fade on load. The band is
 * min_Cam..max_Cam, which TrimMinMaxCam narrows by the same amount at both ends using the layout
 * camera's vertical change. Awake caches the target transform that Update follows, and the saved
 * MoveCamera flag picks which fade runs.
 */
using System;
using UnityEngine;

[Serializable]
public class AwakeCamera : MonoBehaviour
{
    public GameObject mrU;

    private bool isTimerEnd;

    private float elapsedTime;

    private Transform target;

    private float camPosX;

    private float camPosY;

    public AwakeCamera()
    {
    }

    private static float orig_Min_Cam = 21;
    private static float orig_Max_Cam = 59;
    
    public static float min_Cam = 21;
    public static float max_Cam = 59;
    
    public static void TrimMinMaxCam()
    {
        var layoutCamera = Camera.main.gameObject.GetComponent<DynamicLayout_Camera>();
        // Both bounds come from the fixed originals, so repeated calls do not add up. For example,
        // a change of 4 gives 25..55.
        min_Cam = orig_Min_Cam + layoutCamera.GetVertChange();
        max_Cam = orig_Max_Cam - layoutCamera.GetVertChange();
    }

    public virtual void Awake()
    {
        target = mrU.transform;
    }

    public virtual void Start()
    {
        if (UserData.GetInt("MoveCamera") == 0)
        {
            var fadeObject = GameObject.Find("Fade_Graphics");
            var fade = fadeObject.GetComponent<FadeInOut>();
            fade.fadeIn();
        }
        else
        {
            var fadeObject = GameObject.Find("Fade_Graphics");
            var fade = fadeObject.GetComponent<FadeInOut>();
            fade.RefadeIn();
        }
    }

    public virtual void Update()
    {
        // The camera follows only while SceneManager reports isThrow with isFinger and isSmooth
        // both false; otherwise Update leaves it where it is.
        if (SceneManager.instance.isThrow && !SceneManager.instance.isFinger && !SceneManager.instance.isSmooth)
        {
            if (Camera.main.transform.position.y > max_Cam)
            {
                var position = Camera.main.transform.position;
                position.y = max_Cam;
                Camera.main.transform.position = position;
            }
            if (Camera.main.transform.position.y < min_Cam)
            {
                var position = Camera.main.transform.position;
                position.y = min_Cam;
                Camera.main.transform.position = position;
            }
            // After the band clamp, the camera moves to the target's height within the band. For
            // example, a target at 70 gives 59, and a target at 30 gives 30.
            if (Camera.main.transform.position.y < target.position.y)
            {
                var clampedY = Mathf.Min(target.position.y, max_Cam);
                var position = Camera.main.transform.position;
                position.y = clampedY;
                Camera.main.transform.position = position;
            }
            if (Camera.main.transform.position.y > target.position.y)
            {
                var clampedY = Mathf.Max(target.position.y, min_Cam);
                var position = Camera.main.transform.position;
                position.y = clampedY;
                Camera.main.transform.position = position;
            }
        }
    }

    public virtual void Main()
    {
    }
}
