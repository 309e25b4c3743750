/*
 * Keeps three records in PlayerPrefs, best score, fewest turns and best score per turn, each with
 * a new_ flag. At the end of a game, a living human's results overwrite the records they beat and
 * set those flags. At Start, where a setter is assigned, the records and flags are shown and then
 * the flags are cleared, so a record is marked new on one showing only.
 */
using System.Linq;
using UnityEngine;

public class HighscoreKeeper : MonoBehaviour
{
    private const string SAVESTRING_SCORE = "highscore";
    private const string SAVESTRING_TURNS = "highscoreTurns";
    private const string SAVESTRING_SCOREPERTURN = "highscoreScorePerTurn";
    private const string SAVESTRING_NEW = "new_";
    private const int TRUE = 1;
    private const int FALSE = 0;
    /// <summary>
    /// With these defaults, any score of 0 or more and any count under 10000 turns beats an empty
    /// record.
    /// </summary>
    public const int NO_SCORE = -1;
    public const int NO_TURNS = 10000;

    //the title shows the highscores; target practice saves them
    [SerializeField] private HighscoreSetter highscoreSetter;

    private void OnEnable()
    {
        EventManager.StartListening(GameEvent.State_EndGame, SaveHighscores);
    }

    private void OnDisable()
    {
        EventManager.StopListening(GameEvent.State_EndGame, SaveHighscores);
    }

    private void Start()
    {
        // Without a setter, as in TargetPractice, nothing is shown and the flags stay set.
        if (highscoreSetter == null) return;

        highscoreSetter.SetHighscores(
            PlayerPrefs.GetInt(SAVESTRING_SCORE, NO_SCORE), IsNew(SAVESTRING_SCORE),
            PlayerPrefs.GetInt(SAVESTRING_TURNS, NO_TURNS), IsNew(SAVESTRING_TURNS),
            PlayerPrefs.GetInt(SAVESTRING_SCOREPERTURN, NO_SCORE), IsNew(SAVESTRING_SCOREPERTURN));

        PlayerPrefs.SetInt(SAVESTRING_NEW + SAVESTRING_SCORE, FALSE);
        PlayerPrefs.SetInt(SAVESTRING_NEW + SAVESTRING_TURNS, FALSE);
        PlayerPrefs.SetInt(SAVESTRING_NEW + SAVESTRING_SCOREPERTURN, FALSE);
        PlayerPrefs.Save();
    }

    private void SaveHighscores()
    {
        // Only the first human in the list counts; if that station has been destroyed, nothing is
        // saved.
        Player human = DungeonMaster.instance.Players.First(p => p.IsHuman);
        if (!human.IsAlive) return;

        int turns = DungeonMaster.instance.CurrentRound;
        SaveIfBetter(SAVESTRING_SCORE, human.Score, PlayerPrefs.GetInt(SAVESTRING_SCORE, NO_SCORE) < human.Score);
        SaveIfBetter(SAVESTRING_TURNS, turns, PlayerPrefs.GetInt(SAVESTRING_TURNS, NO_TURNS) > turns);
        // This is integer division: 25 points over 4 rounds saves 6.
        SaveIfBetter(SAVESTRING_SCOREPERTURN, human.Score / turns, PlayerPrefs.GetInt(SAVESTRING_SCOREPERTURN, NO_SCORE) < human.Score / turns);
        PlayerPrefs.Save();
    }

    private void SaveIfBetter(string key, int value, bool isBetter)
    {
        if (isBetter)
        {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.SetInt(SAVESTRING_NEW + key, TRUE);
        }
    }

    private bool IsNew(string key)
    {
        return PlayerPrefs.GetInt(SAVESTRING_NEW + key, FALSE) == TRUE;
    }
}
