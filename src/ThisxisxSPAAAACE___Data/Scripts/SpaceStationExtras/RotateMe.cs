/*
 * Spins the object at a steady rate each physics step; DoubleSpeed halves the period, which
 * SpaceStation calls on each collision outside prediction.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class RotateMe : MonoBehaviour
{

    #region inspector variables
    [SerializeField]   private float secondsPerRotation = 10;
    #endregion

    #region lifecycle functions
    void FixedUpdate() 
    {
        transform.Rotate(0, 0, 360f / secondsPerRotation * Time.fixedDeltaTime);
    }
    #endregion

    #region functions
    public void DoubleSpeed() => secondsPerRotation /= 2;
    #endregion
}
