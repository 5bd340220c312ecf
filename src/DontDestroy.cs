/*
 * Defines an empty component that adds no behaviour when attached.
 */
using System;
using UnityEngine;

[Serializable]
public class DontDestroy : MonoBehaviour
{
    public DontDestroy()
    {
    }

    public virtual void Main()
    {
    }
}
