/*
 * Raises a rigidbody's angular drag once it has stayed slow for a while, and restores the starting
 * drag when it speeds up again or collides. Start records the starting drag. FixedUpdate counts
 * continuous time below MinLinearVelocity and switches the extra drag on; while it is on, the
 * extra drag grows as speed falls toward zero. Reset and OnCollisionEnter undo it.
 */
using System;
using UnityEngine;

[Serializable]
public class AngularVelocityDampener : MonoBehaviour
{
    private float MinLinearVelocity;

    private float MinTimeAtVelocity;

    private float MaxAngularDrag;

    private bool DisableDampening;

    private float initialAngularDrag;

    private float minVelocityTimer;

    /// <summary>
    /// Set once the slow time passes MinTimeAtVelocity. While it is set, the timer stops counting
    /// and Reset has drag to undo.
    /// </summary>
    private bool angularDragIsOn;

    public AngularVelocityDampener()
    {
        MinLinearVelocity = 8f;
        MinTimeAtVelocity = 2f;
        MaxAngularDrag = 16f;
    }

    public virtual void Reset()
    {
        if (angularDragIsOn)
        {
            rigidbody.angularDrag = initialAngularDrag;
            angularDragIsOn = false;
        }
    }

    public virtual void Start()
    {
        initialAngularDrag = rigidbody.angularDrag;
    }

    public virtual void FixedUpdate()
    {
        if (rigidbody.isKinematic)
        {
            return;
        }
        var speed = rigidbody.velocity.magnitude;
        if (speed > MinLinearVelocity)
        {
            Reset();
            // Any fast step restarts the count, so the body must stay slow for the whole 2 seconds
            // without a break.
            minVelocityTimer = 0f;
        }
        else
        {
            if (!angularDragIsOn)
            {
                minVelocityTimer += Time.deltaTime;
                if (minVelocityTimer > MinTimeAtVelocity)
                {
                    angularDragIsOn = true;
                }
            }
            if (angularDragIsOn)
            {
                // Example with the defaults: at speed 2, 1 - 2/8 = 0.75, so drag becomes the
                // initial drag + 12; at speed 0 it becomes the initial drag + 16.
                rigidbody.angularDrag = initialAngularDrag + MaxAngularDrag * Mathf.Clamp01(1 - speed / MinLinearVelocity);
            }
        }
    }

    public virtual void OnCollisionEnter(Collision collision)
    {
        Reset();
    }

    public virtual void Main()
    {
    }
}
