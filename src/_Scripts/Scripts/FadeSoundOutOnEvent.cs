/*
 * Fades the referenced AudioSource's volume to 0 over fadeTime seconds whenever the configured
 * GameEvent fires, listening only while the component is enabled.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

public class FadeSoundOutOnEvent : MonoBehaviour
{
    
    [Title("References")]
    [SerializeField]
    [Required]
    private AudioSource _audioSource;
    [Title("Settings")]
    [SerializeField]
    private GameEvent gameEvent;
    [SerializeField]
    private float fadeTime = 5f;
    
    private void OnEnable()
    {
        EventManager.StartListening(gameEvent, FadeMusic);
    }

    private void OnDisable()
    {
        EventManager.StopListening(gameEvent, FadeMusic);
    }

    private void FadeMusic()
    {
        _audioSource.DOFade(0, fadeTime);
    }
}
