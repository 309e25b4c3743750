/*
 * Tests scoring in the arena and target practice: points while a shot flies and for a hit, the
 * score board at game end, the analytics line, and highscores written to saved data and shown on
 * Title. Stations are placed by hand with the level cleared, and Destroy stands in for collisions
 * by calling the station's collision handler through reflection, one call per hit. Restart then
 * checks what was saved.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScoringTests : GameTest
{
    private static string Text(string name) => Find<Text>(name).text;

    /// <summary>
    /// The cast to object makes params wrap the null as one argument instead of passing a null
    /// array.
    /// </summary>
    private void Destroy(int seat, int hits)
    {
        for (int i = 0; i < hits; i++)
            Call(Player(seat).HeldSpaceStation, "OnCollisionEnter2D", (object)null);
    }

    [Fact]
    public void A_shot_scores_while_it_flies_and_for_the_station_it_hits_and_the_board_shows_the_winner()
    {
        Play("Play", new Vector2(-10, 0), new Vector2(10, 0));
        DungeonMaster.instance.NotPredicting = true;
        Destroy(1, 2);
        // Two hits on seat 1 do not end the game yet, so the score board is still absent.
        Assert.Null(GameObject.Find("Score1"));
        // Seat 0 sits at x = -10 and seat 1 at x = 10, so aiming along +x sends the shot straight
        // at seat 1.
        Aim(new Vector2(1, 0));
        Run("click Fire");
        WaitFor("ShotFired -> ShotHit");
        Assert.Equal(220, Player(0).Score); // 20 for the half second in flight, 200 for the hit that ends the game
        Assert.Equal(new[] { "220", "0" }, new[] { "Score1", "Score2" }.Select(Text));
        Assert.Equal(new[] { "StationRed1", "StationBlue1" }, new[] { "Station1", "Station2" }.Select(n => Find<Image>(n).sprite.name));
        Assert.Equal("Highlight", Find<Image>("Score1").sprite.name);
        Assert.Null(Find<Image>("Score2").sprite);
        Assert.Null(GameObject.Find("Score3"));
        Assert.Null(GameObject.Find("Turns"));
        // Disabling the keeper must drop every one of its subscriptions in both event managers,
        // which Listeners counts by reflection.
        var keeper = DungeonMaster.instance.GetComponent<ScoreKeeper>();
        keeper.enabled = false;
        Assert.Equal(0, Listeners(keeper));
    }

    [Fact]
    public void A_won_practice_saves_the_highscores_it_beats_and_title_shows_them_highlighted_once()
    {
        // A stored score of 1000 stays above this game's 220, so only turns and score per turn
        // become new records.
        PlayerPrefs.SetInt("highscore", 1000);
        Play("Practice", new Vector2(-10, 0), new Vector2(10, 0), new Vector2(0, 5), new Vector2(0, -5));
        Aim(new Vector2(1, 0));
        Run("click Fire");
        WaitFor("ShotFired -> ShotHit");
        Assert.True(Player(1).AIWantsToHSpaceNextTurn); // a hit target always hyperspaces
        // Together with the shot's hit, each of the three targets takes three hits here, the same
        // count that ends seat 0 in the lost test.
        Destroy(1, 2);
        Destroy(2, 3);
        Destroy(3, 3);
        // One round with 220 points gives 220 per turn.
        Assert.Contains("Analytics TargetPractice_End: Score=220, Rounds=1, ScorePerTurn=220", Logged);
        Assert.Equal(new[] { "220", "1", "220" }, new[] { "Score1", "Turns", "ScorePerTurn" }.Select(Text));

        Run("click Menu");
        WaitFor("Done loading Title");
        // One more frame lets Title fill in its highscore texts after loading.
        Host.Frame();
        Assert.Equal(new[] { "1000", "1", "220" }, new[] { "HighScore", "HighTurns", "HighScorePerTurn" }.Select(Text));
        var highlight = new Color(1, 0.8f, 0);
        // Only the two records this game beat are highlighted; the kept score of 1000 stays white.
        Assert.Equal(new[] { Color.white, highlight, highlight }, new[] { "HighScore", "HighTurns", "HighScorePerTurn" }.Select(n => Find<Text>(n).color));
        var particles = Find<ParticleSystem>("Highscores");
        // The particles start between 3.4 and 3.6 seconds after Title opens.
        Run("wait 3.4");
        Assert.False(particles.isPlaying);
        Run("wait 0.2");
        Assert.True(particles.isPlaying);

        // After a restart the new record is still saved but no longer highlighted and no particles
        // play, so the celebration happens once.
        Restart();
        Assert.Equal("220", Text("HighScorePerTurn"));
        Assert.Equal(Color.white, Find<Text>("HighScorePerTurn").color);
        Run("wait 4");
        Assert.False(Find<ParticleSystem>("Highscores").isPlaying);
    }

    [Fact]
    public void A_practice_lost_saves_no_highscore()
    {
        Play("Practice", new Vector2(-10, 0), new Vector2(10, 0), new Vector2(0, 5), new Vector2(0, -5));
        Aim(new Vector2(1, 0));
        Run("click Fire");
        WaitFor("ShotFired -> ShotHit");
        // Three hits destroy the human station, which ends the game as a loss and saves nothing.
        Destroy(0, 3);
        Assert.Contains("ShotHit -> EndGame", Logged);
        Restart();
        Assert.Equal(new[] { "-", "-", "-" }, new[] { "HighScore", "HighTurns", "HighScorePerTurn" }.Select(Text));
    }
}
