/*
 * Plays an audio source on configured game events or on collisions, with random jitter in pitch
 * and volume around a level taken from a shared VolumeLevels object. On stop events it fades the
 * sound out and then stops it. The cached volume is refreshed whenever VolumeLevels notifies, but
 * only while the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using DG.Tweening;

public class PlaySFX : MonoBehaviour
{
    [SerializeField]
    [Required]
    private AudioSource _audioSource;

    [SerializeField]
    [Required]
    private VolumeLevels volumeLevel;

    [SerializeField]
    private float fadeDuration = 0.5f;

    [SerializeField]
    private float randomVariance = 0.05f;

    [SerializeField]
    private List<GameEvent> playOnEvents = new List<GameEvent>();

    [SerializeField]
    private List<GameEvent> stopOnEvents = new List<GameEvent>();

    [SerializeField]
    private bool playOnCollision;

    private Tweener existingTweener;
    private float volume;

    private void Start()
    {
        // OnEnable runs before Start, so the subscription already exists when the first value is
        // read here.
        UpdateMaxVolume();
    }

    private void OnEnable()
    {
        volumeLevel.Notify += UpdateMaxVolume;
        foreach (GameEvent ev in playOnEvents)
        {
            EventManager.StartListening(ev, PlaySound);
        }
        foreach (GameEvent ev in stopOnEvents)
        {
            EventManager.StartListening(ev, StopSound);
        }
    }

    private void OnDisable()
    {
        volumeLevel.Notify -= UpdateMaxVolume;
        foreach (GameEvent ev in playOnEvents)
        {
            EventManager.StopListening(ev, PlaySound);
        }
        foreach (GameEvent ev in stopOnEvents)
        {
            EventManager.StopListening(ev, StopSound);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Collisions during prediction make no sound.
        if (playOnCollision && DungeonMaster.instance.NotPredicting)
        {
            PlaySound();
        }
    }

    private void PlaySound()
    {
        // A volume of 0 skips playback entirely, so muting needs no special case.
        if (volume > 0)
        {
            // A running fade is finished first. Its completion stops the source before Play,
            // rather than stopping the new sound afterward.
            StopExistingTweener(existingTweener);
            RandomisePitchAndVolume();
            _audioSource.Play();
        }
    }

    private void StopSound()
    {
        StopExistingTweener(existingTweener);
        // DOFade tweens the source's volume to 0. The next PlaySound sets the volume again, so the
        // fade does not carry over.
        existingTweener = _audioSource.DOFade(0f, fadeDuration)
                                      .Play()
                                      .OnComplete(() => _audioSource.Stop());
    }

    private void StopExistingTweener(Tweener tweener)
    {
        if (tweener != null && tweener.IsPlaying())
        {
            // Complete jumps the tween to its end and runs its OnComplete callback.
            tweener.Complete();
        }
    }

    private void UpdateMaxVolume()
    {
        volume = volumeLevel.Volume;
    }

    private void RandomisePitchAndVolume()
    {
        // With a volume of 0.8 and a variance of 0.05, the volume falls between 0.75 and 0.85 and
        // the pitch between 0.95 and 1.05.
        _audioSource.volume = Random.Range(volume - randomVariance,
                                            volume + randomVariance);
        _audioSource.pitch = Random.Range(1 - randomVariance, 1 + randomVariance);
    }
}
