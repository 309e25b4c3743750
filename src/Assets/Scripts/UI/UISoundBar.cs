/*
 * Button that steps a shared VolumeLevels value through evenly spaced levels, one per bar plus
 * silence, and lights the bars to match.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

[RequireComponent(typeof(Button))]
public class UISoundBar : MonoBehaviour
{
    [SerializeField, Required, HideInPlayMode]
    private Image[] bars;

    [SerializeField, Required, InlineEditor(InlineEditorModes.GUIOnly)]
    private VolumeLevels volumeLevel;

    [SerializeField] private Color onColour;
    [SerializeField] private Color offColour;

    private float[] soundLevels;

    private void Start()
    {
        Setup();
        SetBars();
    }

    #region BUILT_IN_METHODS

    [Button]
    public void OnClick()
    {
        ChangeVolume();
        SetBars();
    }
    #endregion
    #region HELPER_METHODS
    private void Setup()
    {
        // With 4 bars the levels are 0, 0.25, 0.5, 0.75 and 1.
        soundLevels = new float[bars.Length + 1];
        soundLevels[0] = 0f;

        for (int i = 1; i <= bars.Length; i++)
        {
            soundLevels[i] = (float)i / bars.Length;
        }
    }
    private void ChangeVolume()
    {
        for (int i = 0; i < soundLevels.Length; i++)
        {
            // Takes the first level at or above the current volume and moves to the one after it,
            // wrapping from full to 0. For example, 0.3 matches 0.5 and becomes 0.75, and a volume
            // above 1 matches nothing and is left unchanged.
            if (volumeLevel.Volume <= soundLevels[i])
            {
                var next = i >= soundLevels.Length - 1 ? 0 : i + 1;
                volumeLevel.Volume = soundLevels[next];
                break;
            }
        }
    }

    private void SetBars()
    {
        if(soundLevels == null)
        {
            Setup();
        }
        for (int i = 0; i < bars.Length; i++)
        {
            // Bar i is lit when the volume exceeds level i, so 0.5 with 4 bars lights bars 0 and
            // 1.
            bars[i].color = volumeLevel.Volume > soundLevels[i] ? onColour : offColour;
        }
    }
    #endregion
}
