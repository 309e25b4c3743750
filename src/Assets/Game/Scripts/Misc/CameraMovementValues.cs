using PELLERIX.SOD;
using UnityEngine;

public class CameraMovementValues : ScriptableObject
{
    public Vector2Reference toPosition;
    public float duration = 1f;
    public Vector3 toRotation;
}
