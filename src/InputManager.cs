/*
 * Gives callers one primary pointer. On iOS and Android that is the first touch; elsewhere it is
 * the left mouse button. LateUpdate saves the mouse position each frame so touchMoved can detect
 * movement from the last frame. Callers should check hasTouchEvent before calling the touch*
 * queries, which log an error in debug builds when a touch device has no touches.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable]
public class InputManager : MonoBehaviour
{
    public static InputManager instance;
    private bool _forceMouse;
    private Vector3 _touch_MouseLastPosition;
    private float _tp_lastUpdateTime;
    public InputManager() {}
    public virtual void Awake()
    {
        // Finds the first loaded InputManager, which need not be this component.
        InputManager.instance = UnityEngine.Object.FindObjectOfType(typeof(InputManager)) as InputManager;
    }
    public virtual bool isPressed()
    {
        return Input.touchCount > 0;
    }
    public virtual Vector3 mousePosition()
    {
        // Reads touches only, even in the editor, and returns the zero vector when nothing is
        // touching.
        Vector3 mPos = default(Vector3);
        if (this.isPressed())
        {
            Vector2 t0 = Input.touches[0].position;
            mPos = new Vector3(t0.x, t0.y, 0);
        }
        else
        {
            mPos = default(Vector3);
        }

        return mPos;
    }
    public static bool isBackButtonPressed()
    {
        // On Android, or in the editor, Escape stands in for the back button.
        return (((Application.platform == RuntimePlatform.Android)
                    || Application.isEditor)
                && Input.GetKeyDown(KeyCode.Escape));
    }
    public static bool isExitButtonPressed()
    {
        return Input.GetKeyDown(KeyCode.Menu);
    }
    public virtual bool isTouchDevice()
    {
        return (!this._forceMouse
                    && ((Application.platform == RuntimePlatform.IPhonePlayer)
                    || (Application.platform == RuntimePlatform.Android)));
    }
    public virtual bool hasTouchEvent()
    {
        // While the debug menu is open, input is ignored.
        if (GameDebugMenu.IsDebugMenuActive())
        {
            return false;
        }

        return (this.isTouchDevice()
                    ? (Input.touchCount > 0)
                    : (Input.GetMouseButton(0)
                        || Input.GetMouseButtonDown(0)
                        || Input.GetMouseButtonUp(0)
                        || (Input.GetMouseButton(0)
                        && (Input.mousePosition != this._touch_MouseLastPosition))));
    }

    public virtual bool touchBegan()
    {
        this.AssertHasTouches();
        if (this.isTouchDevice())
            return Input.GetTouch(0).phase == TouchPhase.Began;
        else
            return Input.GetMouseButtonDown(0);
    }

    public virtual bool touchMoved()
    {
        this.AssertHasTouches();
        if (this.isTouchDevice())
            return Input.GetTouch(0).phase == TouchPhase.Moved;
        else
            return (Input.GetMouseButton(0)
                && (Input.mousePosition != this._touch_MouseLastPosition));
    }

    public virtual bool touchEnded()
    {
        this.AssertHasTouches();
        if (this.isTouchDevice())
            return Input.GetTouch(0).phase == TouchPhase.Ended;
        else
            return Input.GetMouseButtonUp(0);
    }

    public virtual Vector3 touchPosition()
    {
        this.AssertHasTouches();
        return (this.isTouchDevice()
                    ? new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0)
                    : Input.mousePosition);
    }
    public virtual void LateUpdate()
    {
        if ((!this.isTouchDevice()))
        {
            // Runs after every Update, so during the next frame this holds the previous frame's
            // mouse position.
            this._touch_MouseLastPosition = Input.mousePosition;
        }
    }
    public virtual void AssertHasTouches()
    {
        if ((Debug.isDebugBuild
                    && (this.isTouchDevice()
                    && (Input.touchCount == 0))))
        {
            GameDebugText.LogError("InputManager: Touch count == 0!");
        }
    }
}
