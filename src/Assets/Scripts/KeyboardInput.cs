/*
 * Mirrors the firing angle and power from the configured slider data events and normalizes them:
 * the angle wraps into 0–360 and the power is clamped to 0–1. It also raises the quit event while
 * the Cancel axis is positive. Listening happens only while the component is enabled.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class KeyboardInput : MonoBehaviour
{
    [Title("Settings)")]
    [SerializeField]
    private DataGameEvent angleChangeEvent;
    [SerializeField]
    private DataGameEvent powerChangeEvent;
    [SerializeField]
    private GameEvent warpEvent;
    [SerializeField]
    private GameEvent fireEvent;
    [SerializeField]
    private GameEvent quitEvent;

    [SerializeField]
    private float angleChangeRate = 1f;
    [SerializeField]
    private float powerChangeRate = 1f;

    #region Private Fields
    private float _currentAngle;
    private float _currentPower;
    #endregion

    #region Public Properties
    public float CurrentAngle
    {
        get
        {
            return _currentAngle;
        }
        set
        {
            // Only one turn is added or removed: 370 becomes 10 and -30 becomes 330, but 800
            // becomes 440. Exactly 0 and 360 are kept as they are.
            if (value > 360f)
            {
                _currentAngle = value - 360f;
            }
            else if (value < 0f)
            {
                _currentAngle = value + 360f;
            }
            else
            {
                _currentAngle = value;
            }
        }
    }

    public float CurrentPower
    {
        get
        {
            return _currentPower;
        }
        set
        {
            // Clamp01 turns 1.4 into 1 and -0.2 into 0.
            _currentPower = Mathf.Clamp01(value);
        }
    }
    #endregion

    #region Unity Hooks
    private void OnEnable()
    {
        // The events are chosen in the inspector rather than fixed here, so this component follows
        // whichever slider events it is given.
        DataEventManager.StartListening(angleChangeEvent, OnAngleChangeEvent);
        DataEventManager.StartListening(powerChangeEvent, OnPowerChangeEvent);
    }

    private void OnDisable()
    {
        DataEventManager.StopListening(angleChangeEvent, OnAngleChangeEvent);
        DataEventManager.StopListening(powerChangeEvent, OnPowerChangeEvent);
    }

    private void Update()    
    {
        // GetAxis stays positive while the input is held, so the quit event is raised on every
        // frame of the hold, not once.
        if (Input.GetAxis("Cancel") > 0f)
        {
            EventManager.TriggerEvent(quitEvent);
        }
    }
    #endregion

    #region Private Methods
    private void OnAngleChangeEvent(object properties)
    {
        // The payload must be a ValueData; any other object makes the cast throw.
        PELLERIX.UI.ValueSlider.ValueData data = (PELLERIX.UI.ValueSlider.ValueData)properties;
        CurrentAngle = data.value;
    }

    private void OnPowerChangeEvent(object properties)
    {
        PELLERIX.UI.ValueSlider.ValueData data = (PELLERIX.UI.ValueSlider.ValueData)properties;
        CurrentPower = data.value;
    }
    #endregion
}
