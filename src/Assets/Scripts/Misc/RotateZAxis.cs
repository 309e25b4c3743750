/*
 * Spins the object about its local Z axis at degressPerSecond, scaled by frame time.
 */
using UnityEngine;

using Sirenix.OdinInspector;
public class RotateZAxis : MonoBehaviour
{
    [SerializeField, Title("Settings")]
    private float degressPerSecond = 4f;

    private void Update()
    {
        transform.Rotate(0f, 0f, degressPerSecond * Time.deltaTime);
    }
}
