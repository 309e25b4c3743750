/*
 * Sends Unity Analytics custom events for the Arena level. A start event fires when the scene
 * starts, and a frame-rate sample follows two seconds later and again at game end. When the
 * end-game event fires, a summary records scores, player counts, rounds, AI difficulty and volume
 * settings. A quit event fires when the application closes.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using System.Linq;

public class AnalyticsArena : MonoBehaviour {

    [SerializeField] [Required] private AiSetting aiSetting;
    [SerializeField] [Required] private VolumeLevels sfxVolume;
    [SerializeField] [Required] private VolumeLevels musicVolume;

    private string levelName = "Arena";

    void Start()
    {
        StartTimeData();
        // Invoke finds the method by its name string, so renaming FramerateData would silently
        // stop this delayed sample; the delay puts the reading after scene start-up.
        Invoke("FramerateData", 2);
    }

    private void OnApplicationQuit()
    {
        QuitData();
    }

    private void OnEnable()
    {
        EventManager.StartListening(GameEvent.State_EndGame, EndGame);
        // Both handlers listen to the same end-game event, so every finished game also logs a
        // frame-rate sample.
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
        string eventName = "Arena_End";

        // Averages cover only players still in the game. The top human score comes from sorting
        // ascending and taking the last entry, which is the highest. GameSeconds counts from this
        // scene's load, not from app start.
        Dictionary<string, object> data = new Dictionary<string, object>()
        {
            { "AverageHumanScore", DungeonMaster.instance.Players.Where(p => p.IsInGame && p.IsHuman).Average(p => p.Score) },
            { "AverageScores", DungeonMaster.instance.Players.Where(p => p.IsInGame).Average(p => p.Score) },
            { "TopHumanScore", DungeonMaster.instance.Players.Where(p => p.IsInGame && p.IsHuman).OrderBy(p => p.Score).Last().Score },
            { "NumPlayers", DungeonMaster.instance.Players.Count(p => p.IsInGame) },
            { "NumHumans", DungeonMaster.instance.Players.Count(p => p.IsInGame && p.IsHuman) },
            { "NumBots", DungeonMaster.instance.Players.Count(p => p.IsInGame && !p.IsHuman) },
            { "Rounds", DungeonMaster.instance.CurrentRound },
            { "AiSetting", aiSetting.CurrentDifficulty.saveIndex },
            { "GameSeconds", Time.timeSinceLevelLoad },
            { "SfxVolume", sfxVolume.Volume },
            { "MusicVolume", musicVolume.Volume }
        };

        Analytics.CustomEvent(eventName, data);
    }

    private void FramerateData()
    {
        string eventName = "Framerate";

        // FrameFPS is a one-frame reading from the current delta time, so a 0.02 s frame reports
        // 50. PhysicsFPS comes from the fixed timestep setting, so 0.02 also gives 50.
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
