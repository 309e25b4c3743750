/*
 * Loads saved level generation options into the shared StaticData editor on Awake. Whenever either
 * level-load event fires, it writes the options back and flushes PlayerPrefs to disk.
 */
using UnityEngine;
using Sirenix.OdinInspector;
public class SaveLoadMenuData : MonoBehaviour
{
    #region EVENTS
    private void OnEnable()
    {
        EventManager.StartListening(GameEvent.LoadLevel, OnLoadLevels);
        EventManager.StartListening(GameEvent.LoadPracticeLevel, OnLoadLevels);
    }

    private void OnDisable()
    {
        EventManager.StopListening(GameEvent.LoadLevel, OnLoadLevels);
        EventManager.StopListening(GameEvent.LoadPracticeLevel, OnLoadLevels);
    }
    #endregion
    private void Awake()
    {
        StaticData.levelGenerationEditor.LoadSaveData();
    }

    private void OnLoadLevels()
    {
        SaveLevelGenerationOptions();
        // Writes PlayerPrefs to disk immediately rather than waiting for the application to quit.
        PlayerPrefs.Save();
    }

    private void SaveLevelGenerationOptions()
    {
        StaticData.levelGenerationEditor.SetSaveData();
    }

    #region HELPER_METHODS

    [Button]
    private void ClearPlayerPrefs()
    {
        // Inspector button that wipes every stored preference, including saved options and player
        // selections.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }
    #endregion
}
