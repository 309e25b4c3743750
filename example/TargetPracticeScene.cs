// The TargetPractice scene: the game scene with the practice station, targets, highscores and its own analytics.
using UnityEngine;

public static class TargetPracticeScene
{
    public static void Build()
    {
        ArenaScene.BuildGame(true);
        var records = new GameObject("Records", typeof(HighscoreKeeper));
        records.AddComponent<AnalyticsTargetPractice>().Set("sfxVolume", Assets.SfxVolume).Set("musicVolume", Assets.MusicVolume);
    }
}
