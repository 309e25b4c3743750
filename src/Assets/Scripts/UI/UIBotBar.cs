/*
 * Button that cycles an AiSetting through its difficulty levels in saveIndex order and lights a
 * row of bar images up to the current level.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

[RequireComponent(typeof(Button))]
public class UIBotBar : MonoBehaviour
{
    [SerializeField, Required, AssetList, InlineEditor(InlineEditorModes.GUIOnly)]
    private AiSetting aiSetting;

    [SerializeField, Required, HideInPlayMode]
    private Image[] bars;

    [SerializeField] private Color onColour;
    [SerializeField] private Color offColour;

    private void Start()
    {
        SetBars();
    }

    #region BUILT_IN_METHODS

    [Button]
    public void OnClick()
    {
        IterateSetting();
    }
    #endregion
    #region HELPER_METHODS
    private void IterateSetting()
    {
        var list = aiSetting.DifficultyLevels.OrderBy(x => x.saveIndex).ToList();
        
        var currentIndex = list.IndexOf(aiSetting.CurrentDifficulty);
        // Wraps to the first level after the last. If the current difficulty is not in the list,
        // IndexOf gives -1 and this picks index 0.
        var next = currentIndex + 1 >= list.Count ? 0 : currentIndex + 1;

        aiSetting.CurrentDifficulty = list[next];
        SetBars();
    }

    private void SetBars()
    {
        var list = aiSetting.DifficultyLevels.OrderBy(x => x.saveIndex).ToList();
        
        var currentIndex = list.IndexOf(aiSetting.CurrentDifficulty);
        for (int i = 0; i < bars.Length; i++)
        {
            // Bar i is lit when the level index is at least i, so index 2 lights bars 0 to 2 and
            // -1 lights none.
            bars[i].color = currentIndex >= i ? onColour : offColour;
        }
    }
    #endregion
}
