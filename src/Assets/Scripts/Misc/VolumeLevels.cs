/*
 * Holds a volume from 0 to 1 and raises Notify on every set, even when the value does not change.
 */
using System;
using UnityEngine;

public class VolumeLevels : ScriptableObject
{
    [SerializeField] [Range(0f, 1f)] private float volume = 1f;

    public event Action Notify;

    public float Volume
    {
        get { return volume; }
        set
        {
            volume = value;
            if (Notify != null) Notify();
        }
    }
}
