/*
 * Tests the Title menu: seat buttons, bot difficulty, level options, volume, practice colour, the
 * tutorial and rating dialogs, links, the fade into a game, the Escape key and the dev tools. Most
 * tests change a setting through the host's click command, then use Restart, which keeps the same
 * saved-data file, to show that the setting was remembered and used by the game that follows. Text
 * and Bars read the UI by object name, and Bars expects images numbered from one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests : GameTest
{
    private static string Text(string name) => Find<Text>(name).text;

    [Fact]
    public void Seats_cycle_under_their_rules_are_remembered_and_make_the_players()
    {
        // Four seats start as HUMAN, BOT, OFF, OFF.
        Assert.Equal(4, StaticData.players.Count);
        Assert.Equal(new[] { "HUMAN", "BOT", "OFF", "OFF" }, new[] { "Player1", "Player2", "Player3", "Player4" }.Select(Text));
        // A seat cycles HUMAN, BOT, OFF in that order.
        Run("click Player3");
        Assert.Equal("HUMAN", Text("Player3"));
        Run("click Player3");
        Assert.Equal("BOT", Text("Player3"));
        Run("click Player3");
        Assert.Equal("OFF", Text("Player3"));
        Run("click Player2"); // only two seats play: BOT skips OFF
        Assert.Equal("HUMAN", Text("Player2"));
        Run("click Player1", "click Player2"); // Player2 is the only human: it stays one
        Assert.Equal(new[] { "BOT", "HUMAN" }, new[] { "Player1", "Player2" }.Select(Text));

        Restart();
        // Restart shows the seats as they were left, not the defaults.
        Assert.Equal(new[] { "BOT", "HUMAN", "OFF" }, new[] { "Player1", "Player2", "Player3" }.Select(Text));
        Play();
        // Only seats that are not OFF become players, in seat order, each named after its setting.
        Assert.Equal(new[] { "BOT", "HUMAN" }, DungeonMaster.instance.Players.Select(p => p.Name));
        Assert.Equal(new[] { false, true }, DungeonMaster.instance.Players.Select(p => p.IsHuman));
    }

    private static Color[] Bars(string name, int count) => Enumerable.Range(1, count).Select(i => Find<Image>(name + i).color).ToArray();

    [Fact]
    public void Bot_difficulty_steps_by_save_index_wraps_and_is_remembered()
    {
        // By default two of the three bars are lit; one click lights all three and the next wraps
        // back to one, which is save index 0.
        Assert.Equal(new[] { Assets.On, Assets.On, Assets.Off }, Bars("Bots", 3));
        Run("click Bots");
        Assert.Equal(new[] { Assets.On, Assets.On, Assets.On }, Bars("Bots", 3));
        Run("click Bots");
        Assert.Equal(new[] { Assets.On, Assets.Off, Assets.Off }, Bars("Bots", 3));

        Restart();
        Assert.Equal(new[] { Assets.On, Assets.Off, Assets.Off }, Bars("Bots", 3));
        Assert.Equal(0, Assets.AiSetting.CurrentDifficulty.saveIndex);
    }

    [Fact]
    public void Level_options_cycle_show_their_pair_are_saved_on_play_and_give_the_counts()
    {
        // Stars goes to MANY on the first click and reaches NONE two clicks later.
        Run("click Stars");
        Assert.Equal("MANY", Text("Stars"));
        Run("click Stars", "click Stars", "click SmallerPlanets");
        Assert.Equal(new[] { "NONE", "MANY", "SOME" }, new[] { "Stars", "SmallerPlanets", "LargerPlanets" }.Select(Text));

        Play();
        // NONE places no stars, and MANY smaller planets gives between 4 and 6 of them with the
        // fixed random seed.
        Assert.Contains("Placing 0 stars.", Logged);
        int small = int.Parse(System.Text.RegularExpressions.Regex.Match(Logged, @"Placing (\d+) small").Groups[1].Value);
        Assert.InRange(small, 4, 6);
        // Restarting after Play shows the options were saved when the game started.
        Restart();
        Assert.Equal(new[] { "NONE", "MANY" }, new[] { "Stars", "SmallerPlanets" }.Select(Text));
    }

    [Fact]
    public void Volume_steps_by_quarters_and_the_music_follows_at_once()
    {
        var music = Find<AudioSource>("MusicSource");
        // The first click silences the music at once; each later click adds a quarter, shown as
        // one lit bar per quarter, so two clicks give 0.5.
        Run("click Music");
        Assert.Equal(0f, music.volume);
        Assert.Equal(new[] { Assets.Off, Assets.Off, Assets.Off, Assets.Off }, Bars("Music", 4));
        Run("click Music", "click Music");
        Assert.Equal(0.5f, music.volume);
        Assert.Equal(new[] { Assets.On, Assets.On, Assets.Off, Assets.Off }, Bars("Music", 4));
        Run("click Sfx");
        Assert.Equal(0f, Assets.SfxVolume.Volume);

        Play();
        var hit = Find<AudioSource>("HitSound");
        // With effects volume at zero the hit sound does not play at all.
        EventManager.TriggerEvent(GameEvent.Interaction_PlanetHit);
        Assert.False(hit.isPlaying);
        Assets.SfxVolume.Volume = 0.5f;
        EventManager.TriggerEvent(GameEvent.Interaction_PlanetHit);
        Assert.True(hit.isPlaying);
        // Once the effects volume is 0.5 the hit sound plays at about that level.
        Assert.InRange(hit.volume, 0.45f, 0.55f);
    }

    [Fact]
    public void Practice_colour_steps_wraps_and_is_remembered_for_the_practice_station()
    {
        // One click picks blue, and four more come back to blue, so the colour cycle wraps within
        // those steps.
        Run("click Colour");
        Assert.Equal("StationBlue1", Find<Image>("ColourStation").sprite.name);
        Run("click Colour", "click Colour", "click Colour", "click Colour");
        Assert.Equal("StationBlue1", Find<Image>("ColourStation").sprite.name);

        Restart();
        Assert.Equal("StationBlue1", Find<Image>("ColourStation").sprite.name);
        Play("Practice");
        // The saved colour is given to the practice player and to its station's sprite.
        Assert.Equal(SpaceStationColours.Blue, Player(0).Colour);
        Assert.Equal("StationBlue1", Player(0).HeldSpaceStation.GetComponentInChildren<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void Tutorial_opens_on_the_first_start_only()
    {
        Assert.NotNull(GameObject.Find("TutorialDialog"));
        Run("click TutorialDone");
        Assert.Null(GameObject.Find("TutorialDialog"));
        Restart();
        Assert.Null(GameObject.Find("TutorialDialog"));
    }

    [Fact]
    public void Rating_prompt_opens_once_after_five_games_over_the_dialog_open_before()
    {
        // The constructor's start and six restarts make seven starts; the prompt stays closed
        // through the first six.
        for (int start = 1; start <= 6; start++)
        {
            Assert.Null(GameObject.Find("RatingDialog"));
            Restart();
        }
        Assert.NotNull(GameObject.Find("RatingDialog"));
        // The rating dialog covers the tutorial, so the host refuses the click on the tutorial's
        // button.
        Assert.Contains("can't be clicked", Run("click TutorialDone")); // the tutorial beneath is closed
        Run("click RateOk");
        Assert.Null(GameObject.Find("RatingDialog"));
        // After the prompt is confirmed the tutorial underneath can be closed again.
        Run("click TutorialDone");
        Assert.Null(GameObject.Find("TutorialDialog"));
        // The prompt does not come back on the next start.
        Restart();
        Assert.Null(GameObject.Find("RatingDialog"));
    }

    [Fact]
    public void Links_hand_their_address_to_a_browser()
    {
        // The Website button goes through the in-app browser, while the two direct calls each log
        // an OpenURL line with the same address.
        Run("click Website");
        Assert.Contains("InAppBrowser: https://www.pellerix.com", Logged);
        Find<OpenURL>("Website").LoadUrlBrowser();
        Find<OpenURL>("Website").LoadGooglePlay();
        Assert.Equal(2, Logged.Split("OpenURL: https://www.pellerix.com").Length - 1);
    }

    [Fact]
    public void Play_fades_out_loads_the_arena_after_two_seconds_and_practice_brings_three_targets()
    {
        // One second into the fade the screen is almost covered and the music is already silent.
        Run("click Play", "wait 1");
        Assert.True(Find<Image>("Fader").color.a > 0.9f);
        Assert.Equal(0f, Find<AudioSource>("MusicSource").volume);
        // Loading has not started at 1.9 seconds and does start by 2.1 seconds.
        Run("wait 0.9");
        Assert.DoesNotContain("Start loading", Logged);
        WaitFor("Start loading Arena", 0.2f);
        WaitFor("StartRound -> StartTurn", 1);
        Assert.Equal("Arena", Host.SceneName);
        EventManager.TriggerEvent(GameEvent.LoadPracticeLevel); // Title's mapping went with its scene
        Run("wait 3");
        Assert.Equal("Arena", Host.SceneName);

        // Waiting 2.2 seconds covers the fade back to Title before practice is chosen.
        Run("click Menu", "wait 2.2");
        Play("Practice");
        Assert.Equal("TargetPractice", Host.SceneName);
        Assert.Equal(new[] { "Human", "Target1", "Target2", "Target3" }, DungeonMaster.instance.Players.Select(p => p.Name));
        // Each of the three targets holds a station whose name starts with SpaceStationOf.
        Assert.Equal(3, DungeonMaster.instance.Players.Count(p => p.IsTarget && p.HeldSpaceStation.name.StartsWith("SpaceStationOf")));
    }

    [Fact]
    public void Escape_quits_on_title_and_goes_back_to_title_from_a_game()
    {
        Play();
        // Escape in a game fades back to Title, which needs the same 2.2 second wait.
        Run("key Escape", "wait 2.2");
        Assert.Equal("Title", Host.SceneName);
        Play();
        // The dev component's DO loads Title after just one frame, with no fade.
        Find<Dev_LoadMainMenu>("Input").DO();
        Host.Frame();
        Assert.Equal("Title", Host.SceneName);
        // On Title, Escape asks the application to quit instead of loading a scene.
        Run("key Escape");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void Dev_tools_clear_saved_data_post_messages_fire_events_and_set_the_engine()
    {
        Assert.Equal(60, Application.targetFrameRate);
        // ClearPrefs wipes saved data, so after a restart seat three is OFF again and the tutorial
        // opens as on a first start.
        Run("click Player3", "click ClearPrefs");
        Restart();
        Assert.Equal("OFF", Text("Player3"));
        Assert.NotNull(GameObject.Find("TutorialDialog"));

        var dev = GameObject.Find("MenuData");
        // With the timestamp option the message is logged after the current game time and a colon.
        dev.AddComponent<Debug_PostMessage>().Set("message", "hello").Set("displayTimestamp", true).Post();
        Assert.Contains(Time.time + ": hello", Logged);
        int shakes = 0;
        object data = null;
        EventManager.StartListening(GameEvent.CameraShake_Small, () => shakes++);
        DataEventManager.StartListening(DataGameEvent.CollisionAtPosition, d => data = d);
        var fire = dev.AddComponent<Debug_FireEvent>().Set("gameEvent", GameEvent.CameraShake_Small)
            .Set("dataGameEvent", DataGameEvent.CollisionAtPosition).Set("data", "here");
        // Call is used because it finds methods whatever their access, and each call fires its
        // event once.
        Call(fire, "FireGameEvent");
        Call(fire, "FireDataGameEvent");
        Assert.Equal((1, "here"), (shakes, data));
        // Once DisableLogging is added, Debug.Log output no longer reaches the captured console.
        dev.AddComponent<DisableLogging>();
        Debug.Log("unheard");
        Assert.DoesNotContain("unheard", Logged);
    }
}
