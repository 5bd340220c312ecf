/*
 * Reports a button's touch state from the primary mouse button and a physics raycast under the
 * pointer. The first State call in a frame updates shared static tracking: the object the press
 * began on, and whether the pointer is over it now and was over it the frame before. Each call
 * then compares its own object with the tracked one and returns pressed, released, aborted or
 * untouched. While the debug menu is active, every button reads as untouched.
 */
using System;
using UnityEngine;

[Serializable]
public class ButtonUtil : MonoBehaviour
{
    public static int BUTTON_UNTOUCHED;

    public static int BUTTON_PRESSED = 1;

    public static int BUTTON_ABORTED = 2;

    public static int BUTTON_RELEASED = 3;

    private static int INVALID_INSTANCE_ID = -1;

    private static bool trackedObjIsHit;

    private static int trackedObjInstanceID = INVALID_INSTANCE_ID;

    private static bool trackedObjWasHit;

    private static float lastTime;

    public ButtonUtil()
    {
    }

    public static int State(GameObject buttonColliderObj)
    {
        // lastTime is keyed to timeSinceLevelLoad, so many buttons polled in the same frame share
        // one raycast and one was/is update.
        if (Time.timeSinceLevelLoad != lastTime)
        {
            // When the button is neither held nor just released, tracking is cleared, so no button
            // matches.
            if (!Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0))
            {
                trackedObjInstanceID = INVALID_INSTANCE_ID;
                trackedObjIsHit = false;
                trackedObjWasHit = false;
            }
            else
            {
                var hitInstanceID = INVALID_INSTANCE_ID;
                RaycastHit hitInfo;
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity))
                {
                    hitInstanceID = hitInfo.collider.gameObject.GetInstanceID();
                }
                trackedObjWasHit = trackedObjIsHit;
                // A new press makes the object under the pointer the tracked object and marks it
                // as hit. A miss leaves the tracked ID at -1.
                if (Input.GetMouseButtonDown(0))
                {
                    trackedObjInstanceID = hitInstanceID;
                    trackedObjIsHit = true;
                }
                else
                {
                    trackedObjIsHit = hitInstanceID == trackedObjInstanceID;
                }
            }
            lastTime = Time.timeSinceLevelLoad;
        }
        var state = BUTTON_UNTOUCHED;
        if (!GameDebugMenu.IsDebugMenuActive())
        {
            var instanceID = buttonColliderObj.GetInstanceID();
            if (Input.GetMouseButtonDown(0))
            {
                if (instanceID == trackedObjInstanceID)
                {
                    state = BUTTON_PRESSED;
                }
            }
            else
            {
                if (Input.GetMouseButtonUp(0))
                {
                    if (instanceID == trackedObjInstanceID)
                    {
                        if (trackedObjIsHit)
                        {
                            state = BUTTON_RELEASED;
                        }
                        else
                        {
                            // A release off the button gives aborted only if the pointer was on it
                            // the frame before. Otherwise it gives untouched, because dragging off
                            // already reported the abort.
                            if (trackedObjWasHit)
                            {
                                state = BUTTON_ABORTED;
                            }
                        }
                    }
                }
                else
                {
                    if (Input.GetMouseButton(0))
                    {
                        if (instanceID == trackedObjInstanceID)
                        {
                            // While the button is held, only crossings are reported: dragging back
                            // on gives pressed, dragging off gives aborted, and staying put gives
                            // untouched.
                            if (trackedObjIsHit != trackedObjWasHit)
                            {
                                if (trackedObjIsHit)
                                {
                                    state = BUTTON_PRESSED;
                                }
                                else
                                {
                                    state = BUTTON_ABORTED;
                                }
                            }
                        }
                    }
                }
            }
        }
        return state;
    }

    public virtual void Main()
    {
    }
}
