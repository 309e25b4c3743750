/*
 * Drives a full-screen overlay. FadeIn shows the canvas, tweens the image alpha to 0 and then
 * hides the canvas. FadeOut shows the canvas, tweens alpha to 1 and the music volume to 0
 * together, then broadcasts UIFadeOutComplete. Each runs when one of its configured GameEvents
 * fires, with subscriptions held only while enabled, and FadeIn can also run on Awake. Both share
 * currentSequence, so a new fade takes over from an unfinished one.
 */
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class FadeOnEvent : MonoBehaviour
{
    [SerializeField]
    [Required]
    private Canvas canvas;
    
    [SerializeField]
    [Required]
    private Image image;
    [SerializeField]
    private bool fadeInOnAwake;
    [SerializeField]
    private List<GameEvent> fadeInOnEvents = new List<GameEvent>();
    [SerializeField]
    private List<GameEvent> fadeOutOnEvents = new List<GameEvent>();

    [SerializeField]
    [Required]
    private AudioSource musicSource;

    /// <summary>
    /// The most recent fade, kept so the next fade can finish it first.
    /// </summary>
    private Sequence currentSequence;

    [SerializeField]
    private float duration = 1f;

    private void Awake()
    {
        // Awake runs before OnEnable subscribes, so this fade starts without waiting for any
        // event.
        if (fadeInOnAwake)
        {
            FadeIn();
        }
    }

    private void OnEnable()
    {
        foreach (var e in fadeInOnEvents)
        {
            EventManager.StartListening(e, FadeIn);
        }

        foreach (var e in fadeOutOnEvents)
        {
            EventManager.StartListening(e, FadeOut);
        }
    }

    private void OnDisable()
    {
        foreach (var e in fadeInOnEvents)
        {
            EventManager.StopListening(e, FadeIn);
        }

        foreach (var e in fadeOutOnEvents)
        {
            EventManager.StopListening(e, FadeOut);
        }
    }

    [Button]
    private void FadeIn()
    {
        // Completing an unfinished fade snaps its values to their end first, so the new tween
        // starts from a settled alpha instead of running against the old one.
        if (currentSequence != null && currentSequence.IsPlaying())
        {
            currentSequence.Complete();
        }

        canvas.enabled = true;
        currentSequence = DOTween.Sequence();

        // The canvas is switched off only once alpha reaches 0, so the overlay stays drawn for the
        // whole fade.
        var fade = image.DOFade(0, duration).OnComplete(() =>
        {
            canvas.enabled = false;
        });


        currentSequence.Insert(0, fade).Play();
    }

    [Button]
    private void FadeOut()
    {
        if (currentSequence != null && currentSequence.IsPlaying())
        {
            currentSequence.Complete();
        }

        canvas.enabled = true;
        currentSequence = DOTween.Sequence();
        var fade = image.DOFade(1, duration);
        var fadeMusic = musicSource.DOFade(0, duration);
        
        // This callback sits on the sequence, so it fires only after both the image and the music
        // fades finish.
        currentSequence.Insert(0, fade).Insert(0, fadeMusic).Play().OnComplete(() =>
        {
            EventManager.TriggerEvent(GameEvent.UIFadeOutComplete);
        });
    }
}
