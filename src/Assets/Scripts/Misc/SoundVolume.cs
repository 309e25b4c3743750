/*
 * Keeps an AudioSource's volume matched to a shared VolumeLevels asset. The volume is applied once
 * in Start, then again on every Notify while the component is enabled.
 */
using UnityEngine;

using Sirenix.OdinInspector;
public class SoundVolume : MonoBehaviour
{
    [SerializeField, Required] private AudioSource audioSource;
    [SerializeField, Required] private VolumeLevels volumeLevel;

    private void Start()
    {
        UpdateVolume();
    }

    #region EVENT_LISTENERS

    private void OnEnable()
    {
        volumeLevel.Notify += UpdateVolume;
    }

    private void OnDisable()
    {
        // Unsubscribes so a disabled component is no longer called back.
        volumeLevel.Notify -= UpdateVolume;
    }
    #endregion

    #region HELPER_METHODS

    private void UpdateVolume()
    {
        audioSource.volume = volumeLevel.Volume;
    }
    #endregion
}
