/*
 * Emits one particle from the referenced particle system each time any of the configured data
 * events fires, at the position carried in the event's EffectPosition payload. Subscriptions exist
 * only while the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class PlayEffect : MonoBehaviour
{
    [SerializeField]
    [Required]
    private ParticleSystem _particleSystem;

    [SerializeField]
    private List<DataGameEvent> eventToPlayEffect = new List<DataGameEvent>();

    private void OnEnable()
    {
        foreach (DataGameEvent ev in eventToPlayEffect)
        {
            DataEventManager.StartListening(ev, Play);
        }
    }

    private void OnDisable()
    {
        foreach (DataGameEvent ev in eventToPlayEffect)
        {
            DataEventManager.StopListening(ev, Play);
        }
    }

    private void Play(object data)
    {
        // Every configured event must send an EffectPosition; any other payload makes this cast
        // throw.
        EffectPosition effectPosition = (EffectPosition)data;
        // Emit a particle at the right position.
        ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams
        {
            position = effectPosition.position
        };
        // Only the position is overridden; every other particle property comes from the system's
        // own settings.
        _particleSystem.Emit(emitParams, 1);
    }

    /// <summary>
    /// The payload type that senders of these events pass, holding only the emit position.
    /// </summary>
    public class EffectPosition
    {
        public Vector2 position;

        public EffectPosition(Vector2 _position)
        {
            position = _position;
        }
    }
}
