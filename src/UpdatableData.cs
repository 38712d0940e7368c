/*
 * Base asset class that gives its subclasses an autoUpdate flag and an OnValuesUpdated event.
 */
using UnityEngine;

public class UpdatableData : ScriptableObject
{
    public event System.Action OnValuesUpdated;
    public bool autoUpdate;
}
