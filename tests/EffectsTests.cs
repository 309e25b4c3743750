using System.Linq;
using PELLERIX.SOD;
using PELLERIX.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class EffectsTests : GameTest
{
    [Fact]
    public void The_camera_moves_to_its_values_shakes_back_into_place_and_fits_another_screen()
    {
        var values = ScriptableObject.CreateInstance<CameraMovementValues>();
        values.toPosition = new Vector2Reference(new Vector2(2, 1));
        values.toRotation = new Vector3(0, 0, 90);
        // The move is over within a second: x and y take the target (2, 1) while the camera keeps
        // its z of -10.
        Find<CameraMover>("Main Camera").MoveTo(values);
        Run("wait 1");
        Assert.True(Camera.main.transform.position == new Vector3(2, 1, -10));
        Assert.Equal(90f, Camera.main.transform.eulerAngles.z, 2);

        Play();
        var camera = Camera.main.transform;
        EventManager.TriggerEvent(GameEvent.CameraShake_Large);
        // One frame after a large shake the camera is already off (0, 0, -10), and half a second
        // later it is back there exactly.
        Host.Frame();
        Assert.True(camera.position != new Vector3(0, 0, -10));
        Run("wait 0.5");
        Assert.True(camera.position == new Vector3(0, 0, -10));

        // At 1440 wide the view is 4:3 with an orthographic size of 8, so its half-width is 8 * 4
        // / 3 ≈ 10.67. The boundary's first point sits 0.5 beyond that corner, at about (-11.17,
        // -8.5).
        Screen.width = 1440;
        Host.Load(1);
        Assert.Equal(8f, Camera.main.orthographicSize, 3);
        Assert.True(Find<EdgeCollider2D>("Boundary").points[0] - new Vector2(-8 * 4 / 3f - 0.5f, -8.5f) == Vector2.zero);
    }

    [Fact]
    public void Effects_and_sounds_follow_their_events_and_collisions_outside_prediction()
    {
        Play("Play", new Vector2(-6, 0), new Vector2(0, 5));
        Assert.Equal(1000, Find<ParticleSystem>("Starfield").particleCount);
        Assert.True(Find<Transform>("Starfield").eulerAngles.z > 0);
        // The small star at the origin lies on the path of the shot fired along +x from (-6, 0),
        // which gives the one medium shake and the one emission counted below.
        Object.Instantiate(Assets.SolarEntities[SolarEntityType.StarSmall], Vector3.zero, Quaternion.identity);
        int shakes = 0;
        EventManager.StartListening(GameEvent.CameraShake_Medium, () => shakes++);
        var effects = Find<ParticleSystem>("Effects");
        int emitted = effects.particleCount;
        Aim(new Vector2(1, 0));
        // Drawing the prediction neither shakes nor emits, so only the real shot changes these
        // counts.
        Player(0).HeldSpaceStation.GetComponentInChildren<ProjectileCannon>().DoPredictionUI();
        Assert.Equal((0, emitted), (shakes, effects.particleCount));
        Assert.NotNull(GameObject.Find("FiringControls"));

        Run("click Fire");
        var shot = Find<AudioSource>("ShotSound");
        Assert.True(shot.isPlaying);
        // The Fire button is gone once it has been clicked.
        Assert.Null(GameObject.Find("Fire"));
        WaitFor("ShotFired -> ShotHit");
        Assert.Equal((1, emitted + 1), (shakes, effects.particleCount));
        Run("wait 0.6");
        Assert.False(shot.isPlaying);

        // Together these three hits add one more emission, on top of the shot's, and start the
        // explosion sound.
        for (int i = 0; i < 3; i++)
            Call(Player(1).HeldSpaceStation, "OnCollisionEnter2D", (object)null);
        Assert.Equal(emitted + 2, effects.particleCount);
        Assert.True(Find<AudioSource>("ExplosionSound").isPlaying);
        var music = Find<AudioSource>("MusicSource");
        // The music fades after the explosion: to about half at 2.5 s and to silence by 5.1 s.
        Run("wait 2.5");
        Assert.InRange(music.volume, 0.4f, 0.6f);
        Run("wait 2.6");
        Assert.Equal(0f, music.volume);
        var enabler = Object.FindObjectsOfType<GameObjectEventEnabler>().Single();
        // Disabling the enabler must unregister every listener it added.
        enabler.enabled = false;
        Assert.Equal(0, Listeners(enabler));
    }

    [Fact]
    public void The_logo_spins_once_a_click()
    {
        var logo = GameObject.Find("Logo").transform;
        // A spin lasts about a second: near 180° at 0.5 s, 330° to 360° at 0.95 s, and back at 0
        // by 1.05 s, so the click made during the spin starts no second one.
        Run("click Logo", "wait 0.5");
        Assert.InRange(logo.eulerAngles.z, 170f, 190f);
        Run("click Logo", "wait 0.45");
        Assert.InRange(logo.eulerAngles.z, 330f, 360f);
        Run("wait 0.1");
        Assert.Equal(0f, logo.eulerAngles.z, 3);
    }

    [Fact]
    public void Screen_items_set_their_triggers_and_a_closed_item_stops_its_buttons_until_opened()
    {
        Run("click Player2");
        Play();
        var controls = Find<Animator>("FiringControls");
        var postTurn = Find<Animator>("PostTurn");
        Assert.Equal(new[] { "open" }, controls.triggers);
        Run("click Fire");
        Assert.Equal(new[] { "open", "close" }, controls.triggers);
        WaitFor("-> EndTurn");
        Assert.Equal("open", postTurn.triggers.Last());

        var panel = Find<StaticPanel>("PostTurn");
        // While the panel is closed its button is not interactable; Open makes the following click
        // go through.
        panel.Close(null);
        Assert.False(Find<Button>("NextTurn").IsInteractable());
        panel.Open(null);
        Run("click NextTurn");
        Assert.Equal("close", postTurn.triggers.Last());
        Assert.Same(Player(1), DungeonMaster.instance.CurrentPlayer);
    }

    [Fact]
    public void Analytics_report_the_options_the_start_the_framerate_the_end_and_the_quit()
    {
        Play("Play", new Vector2(-6, 0), Vector2.zero);
        // One log line reports each level option count.
        Assert.Contains("Analytics LevelGeneratorOptions: SettingSmallPlanets=1, SettingLargePlanets=1, SettingStars=1, SettingAnomalies=0", Logged);
        Assert.Contains("Analytics StartLevel: TimeSinceAppStart=", Logged);
        WaitFor("Analytics Framerate: Level=Arena", 2.1f);
        Aim(new Vector2(1, 0));
        Run("click Fire");
        WaitFor("ShotFired -> ShotHit");
        // Two more hits after the shot's take the bot's station to its third stage, ending the
        // game.
        for (int i = 0; i < 2; i++)
            Call(Player(1).HeldSpaceStation, "OnCollisionEnter2D", (object)null);
        // AverageScores=100 is the human's 200 spread over NumPlayers=2.
        Assert.Contains("Analytics Arena_End: AverageHumanScore=200, AverageScores=100, TopHumanScore=200, NumPlayers=2, NumHumans=1, NumBots=1, Rounds=1, AiSetting=1", Logged);
        // Exactly two framerate reports have been logged by the end of the game.
        Assert.Equal(2, Logged.Split("Analytics Framerate").Length - 1);
        Application.Quit();
        Assert.Contains("Analytics AppQuit: Level=Arena", Logged);
    }

    [Fact]
    public void Keyboard_input_follows_the_aim_wrapping_the_angle_and_clamping_the_power()
    {
        Play();
        var input = Find<KeyboardInput>("Input");
        var station = Player(0).HeldSpaceStation.transform.position;
        // A drag five units to the right of the station reads as 90° at full power 1, since five
        // units is beyond the longest aim.
        Run($"drag {station.x + 5} {station.y}");
        Assert.Equal(90f, input.CurrentAngle, 3);
        Assert.Equal(1f, input.CurrentPower);
        // Angles wrap into 0 to 360, so 370 becomes 10 and -10 becomes 350; a power below 0 clamps
        // to 0.
        input.CurrentAngle = 370;
        Assert.Equal(10f, input.CurrentAngle);
        input.CurrentAngle = -10;
        Assert.Equal(350f, input.CurrentAngle);
        input.CurrentPower = -1;
        Assert.Equal(0f, input.CurrentPower);
    }
}
