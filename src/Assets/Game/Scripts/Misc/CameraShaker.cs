/*
 * Shakes the camera in response to three shake events, with small, medium and large presets of
 * strength and duration. Each shake first completes earlier shake tweens without their callbacks.
 * It then shakes the camera and, on completion, tweens the transform back to the position recorded
 * at Start over 0.1 seconds.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public class CameraShaker : MonoBehaviour {
    [SerializeField] [Required] private Camera _camera;
    [SerializeField] [Required] private Transform _transform;

    private Vector3 startingPosition;

    private List<Tweener> activeTweeners = new List<Tweener>();

    void Start()
    {
        this.startingPosition = this._transform.position;
    }

    private void OnEnable()
    {
        EventManager.StartListening(GameEvent.CameraShake_Small, Shake_Small);
        EventManager.StartListening(GameEvent.CameraShake_Medium, Shake_Medium);
        EventManager.StartListening(GameEvent.CameraShake_Large, Shake_Large);
    }

    private void OnDisable()
    {
        EventManager.StopListening(GameEvent.CameraShake_Medium, Shake_Medium);
        EventManager.StopListening(GameEvent.CameraShake_Large, Shake_Large);
        EventManager.StopListening(GameEvent.CameraShake_Small, Shake_Small);
    }

    private void Shake(float strength = 3f, float duration = 0.25f)
    {
        foreach (var t in activeTweeners)
        {
            // Callbacks are skipped so a shake that is cut short does not start its own return
            // move.
            t.Complete(withCallbacks: false);
        }

        var tweener = _camera.DOShakePosition(duration, strength)
            .Play()
            .OnComplete(() =>
            {
                this._transform.DOMove(startingPosition, 0.1f);
            });

        activeTweeners.Add(tweener);
    }

    /// <summary>
    /// Strength 0.1 for 0.15 seconds; the medium and large presets raise both values.
    /// </summary>
    private void Shake_Small()
    {
        Shake(0.1f, 0.15f);
    }

    private void Shake_Medium()
    {
        Shake(0.25f, 0.2f);
    }

    private void Shake_Large()
    {
        Shake(0.5f, 0.3f);
    }
}
