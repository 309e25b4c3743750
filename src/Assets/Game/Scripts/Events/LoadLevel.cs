/*
 * Maps game events to scene names and loads the matching scene after a two-second pause when one
 * of those events fires. Listeners are kept in a dictionary so the exact delegates added in
 * OnEnable can be removed in OnDisable. A flag lets only the first load request through.
 */
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevel : SerializedMonoBehaviour {
    [SerializeField] [DisableInPlayMode] private Dictionary<GameEvent, string> levelEventsAndNames = new Dictionary<GameEvent, string>();

    /// <summary>
    /// Holds the delegate registered for each event; each lambda is a new instance, so removing it
    /// requires this stored reference.
    /// </summary>
    private readonly Dictionary<GameEvent, System.Action> levelListeners = new Dictionary<GameEvent, System.Action>();

    private bool isLoadingLevel = false;

    [SerializeField] [FoldoutGroup("Debug")] private string debugLevelName;

    void OnEnable()
    {
        foreach (var levelEvent in this.levelEventsAndNames)
        {
            // Each foreach iteration gets its own levelEvent variable, so every listener loads its
            // own scene name.
            System.Action listener = () => this.LoadGameLevel(levelEvent.Value);
            levelListeners[levelEvent.Key] = listener;
            EventManager.StartListening(levelEvent.Key, listener);
        }
    }

    void OnDisable()
    {
        foreach (var levelEvent in this.levelListeners)
        {
            EventManager.StopListening(levelEvent.Key, levelEvent.Value);
        }
    }

    public void LoadGameLevel(string levelName)
    {
        // Later requests are ignored while the flag is set, and nothing here clears it.
        if (!this.isLoadingLevel)
        {
            this.isLoadingLevel = true;
            StartCoroutine(LoadLevelAsync(levelName));
        }
    }

    private IEnumerator LoadLevelAsync(string levelName)
    {
        yield return new WaitForSeconds(2f);

        // Both event managers are cleaned up before the new scene starts loading.
        EventManager.CleanUpEvents();
        DataEventManager.CleanUpEvents();

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(levelName);

        // Wait until the asynchronous scene fully loads
        asyncLoad.allowSceneActivation = false;
        Debug.Log("Start loading " + levelName);
        // With activation disabled, Unity holds load progress at 0.9 until activation is allowed,
        // so this loop waits for that point and logs progress each frame.
        while (asyncLoad.progress < 0.9f)
        {
            Debug.Log("Loading " + levelName + ": " + ((int)(asyncLoad.progress * 100)).ToString() + "%");
            yield return null;
        }
        Debug.Log("Done loading " + levelName);
        asyncLoad.allowSceneActivation = true;
    }

    [Button, FoldoutGroup("Debug")]
    private void LoadDebugGameLevel()
    {
        this.LoadGameLevel(debugLevelName);
    }

}
