/*
 * Sends Unity Analytics custom events for the Target Practice level. It uses the same start,
 * frame-rate and quit events as the Arena tracker. Its end-game summary covers only the player at
 * index 0: score, rounds, score per round, play time and volume settings.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using Sirenix.OdinInspector;

public class AnalyticsTargetPractice : MonoBehaviour {
    [SerializeField] [Required] private VolumeLevels sfxVolume;
    [SerializeField] [Required] private VolumeLevels musicVolume;

    string levelName = "Target Practice";

    void Start()
    {
        StartTimeData();
        // Called by name after two seconds, so the string must keep matching the method name.
        Invoke("FramerateData", 2);
    }
    
    private void OnApplicationQuit()
    {
        QuitData();
    }

    private void OnEnable()
    {
        EventManager.StartListening(GameEvent.State_EndGame, EndGame);
        // The end of a game sends both the summary and a frame-rate sample.
        EventManager.StartListening(GameEvent.State_EndGame, FramerateData);
    }

    private void OnDisable()
    {
        EventManager.StopListening(GameEvent.State_EndGame, EndGame);
        EventManager.StopListening(GameEvent.State_EndGame, FramerateData);
    }

    private void StartTimeData()
    {
        string eventName = "StartLevel";

        Dictionary<string, object> timeData = new Dictionary<string, object>()
        {
            { "TimeSinceAppStart", Time.time },
            { "Level", levelName }
        };

        Analytics.CustomEvent(eventName, timeData);
    }

    private void EndGame()
    {
        string eventName = "TargetPractice_End";

        // ScorePerTurn divides the first player's score by the current round count; for example,
        // 12 points over 4 rounds gives 3.
        Dictionary<string, object> data = new Dictionary<string, object>()
        {
            { "Score", DungeonMaster.instance.Players[0].Score },
            { "Rounds", DungeonMaster.instance.CurrentRound },
            { "ScorePerTurn", DungeonMaster.instance.Players[0].Score / DungeonMaster.instance.CurrentRound },
            { "GameSeconds", Time.timeSinceLevelLoad },
            { "SfxVolume", sfxVolume.Volume },
            { "MusicVolume", musicVolume.Volume }
        };

        Analytics.CustomEvent(eventName, data);
    }

    private void FramerateData()
    {
        string eventName = "Framerate";

        // The frame rate comes from a single frame's delta time, so one slow frame skews the whole
        // reading.
        Dictionary<string, object> data = new Dictionary<string, object>()
        {
            { "Level", levelName },
            { "TimeSinceAppStart", Time.time },
            { "FrameFPS", 1 / Time.deltaTime },
            { "PhysicsFPS", 1 / Time.fixedDeltaTime }
        };

        Analytics.CustomEvent(eventName, data);
    }

    private void QuitData()
    {
        string eventName = "AppQuit";

        Dictionary<string, object> data = new Dictionary<string, object>()
        {
            { "Level", levelName },
            { "TimeSinceAppStart", Time.time }
        };

        Analytics.CustomEvent(eventName, data);
    }
}
