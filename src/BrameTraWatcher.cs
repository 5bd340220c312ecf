/*
 * An empty serializable MonoBehaviour component with no fields or behaviour.
 */
using System;

using UnityEngine;

[Serializable]
public class BrameTraWatcher : MonoBehaviour
{
}
