/*
 * Plays whole games through the test host to check the turn flow and the level. It covers the
 * order of game states, hot-seat waits for NextTurn, human and bot seats, deaths and the game's
 * end, level placement, station damage stages, hyperspace, aiming by drag, the shot prediction,
 * how shots end, bot aiming, trails, wormholes and planets cracking. Most tests place stations
 * with Play, aim and fire by clicks, and wait for a state change logged as "From -> To". They then
 * assert on positions, on events counted by EventManager listeners, or on the log text. The three
 * helpers gather the level's entity colliders, find the live projectile, and deliver a hit by
 * calling a station's collision handler with no collision.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

public class GameFlowTests : GameTest
{
    /// <summary>
    /// A collider counts as an entity when its parent's parent is the SolarEntities object.
    /// </summary>
    private static Collider2D[] Entities() =>
        Object.FindObjectsOfType<Collider2D>().Where(c => c.transform.parent?.parent?.name == "SolarEntities").ToArray();

    /// <summary>
    /// Returns null when no projectile clone exists; SingleOrDefault throws if there are two.
    /// </summary>
    private static Projectile Shot() => Object.FindObjectsOfType<Projectile>().SingleOrDefault(p => p.name == "Projectile(Clone)");

    /// <summary>
    /// A null collision is enough for the station to count a hit, and the tests below rely on that.
    /// </summary>
    private static void Hit(SpaceStation station) => Call(station, "OnCollisionEnter2D", (object)null);

    [Fact]
    public void States_go_in_order_round_the_seats_and_two_humans_wait_for_next_turn()
    {
        int heard = 0, ends = 0;
        EventManager.StartListening(GameEvent.Wormhole, () => heard++);
        // A new lambda is a different delegate, so neither StopListening call removes anything;
        // both listeners run, giving heard = 2.
        EventManager.StopListening(GameEvent.Wormhole, () => { }); // not the one listening
        EventManager.TriggerEvent(GameEvent.Wormhole);
        DataEventManager.StartListening(DataGameEvent.HyperspaceAtPosition, o => heard++);
        DataEventManager.StopListening(DataGameEvent.HyperspaceAtPosition, o => { });
        DataEventManager.TriggerEvent(DataGameEvent.HyperspaceAtPosition, null);
        Assert.Equal(2, heard);
        Run("click Player2");
        Play("Play", new Vector2(-6, 0), new Vector2(6, 3));
        Aim(Vector2.down);
        Run("click Fire");
        WaitFor("ShotFired -> ShotHit");
        // EndTurn comes about two seconds after ShotHit: it has not come at 1.9 s but comes within
        // 0.2 s more.
        Run("wait 1.9");
        Assert.DoesNotContain("-> EndTurn", Logged);
        WaitFor("ShotHit/HSpaceEnd -> EndTurn", 0.2f);
        // With two humans the turn stays with Player(0) until NextTurn is clicked, however long
        // the wait.
        Run("wait 3");
        Assert.Same(Player(0), DungeonMaster.instance.CurrentPlayer);
        Run("click NextTurn");
        Assert.Same(Player(1), DungeonMaster.instance.CurrentPlayer);
        Aim(Vector2.down);
        EventManager.StartListening(GameEvent.EndTurn, () => ends++);
        Run("click Fire");
        WaitFor("ShotFired -> ShotHit");
        Run("wait 0.5");
        EventManager.TriggerEvent(GameEvent.State_ShotHit); // a second end of shot in the same turn
        Run("wait 4", "click NextTurn");
        // Only one EndTurn is counted despite the extra ShotHit raised above.
        Assert.Equal(1, ends);
        Assert.Same(Player(0), DungeonMaster.instance.CurrentPlayer);
        Assert.Equal(2, DungeonMaster.instance.CurrentRound);
        var states = new[] { "Null -> StartGame", "StartGame -> StartRound", "StartRound -> StartTurn", "StartTurn -> ShotFired", "ShotFired -> ShotHit",
            "ShotHit/HSpaceEnd -> EndTurn", "EndTurn -> StartTurn", "EndTurn -> EndRound", "EndRound -> StartRound" };
        // Sorting the states by their first index in the log checks the listed order. The next
        // line checks that none is missing, since a missing state would sort first with -1.
        Assert.Equal(states, states.OrderBy(s => Logged.IndexOf(s)));
        Assert.DoesNotContain(-1, states.Select(s => Logged.IndexOf(s)));
    }

    [Fact]
    public void Fire_and_hyperspace_are_shown_on_human_turns_and_next_turn_once_a_hot_seat_turn_ends()
    {
        // Three seats; the third is a bot here, since on its turn Fire and Hyperspace can't be
        // clicked.
        Run("click Player2", "click Player3", "click Player3");
        Play("Play", new Vector2(-6, 0), new Vector2(6, 3), new Vector2(0, 5));
        Aim(Vector2.down);
        // Run returns the message of each click that fails and an empty string when all go
        // through.
        Assert.Equal("NextTurn can't be clicked here.", Run("click NextTurn"));
        Turn();
        Aim(Vector2.down);
        Turn();
        Assert.Same(Player(2), DungeonMaster.instance.CurrentPlayer);
        // The bot plays its own turn; once it ends, NextTurn brings back the human's Fire button.
        Assert.Equal("Fire can't be clicked here.\nHyperspace can't be clicked here.", Run("click Fire", "click Hyperspace"));
        WaitFor("-> EndTurn", 30);
        Run("click NextTurn");
        Assert.Contains(Game.Screen(), line => line.StartsWith("Fire:"));
        Assert.Equal("", Run("click Fire"));
        Assert.Null(GameObject.Find("Fire"));
    }

    [Fact]
    public void The_game_ends_when_one_human_is_left_without_bots_and_turns_skip_the_dead()
    {
        Run("click Player2", "click Player3", "click Player3");
        Play("Play", new Vector2(-6, 0), new Vector2(6, 3), new Vector2(0, 5));
        Aim(Vector2.down);
        Run("click Fire");
        WaitFor("ShotFired -> ShotHit");
        // Three hits destroy the third seat's station.
        for (int i = 0; i < 3; i++)
            Hit(Player(2).HeldSpaceStation);
        Assert.DoesNotContain("EndGame", Logged); // two humans are left
        WaitFor("-> EndTurn");
        Run("click NextTurn");
        Aim(Vector2.down);
        Turn();
        Assert.Same(Player(0), DungeonMaster.instance.CurrentPlayer); // the bot's seat is skipped
        Aim(Vector2.down);
        Run("click Fire");
        WaitFor("ShotFired -> ShotHit");
        for (int i = 0; i < 3; i++)
            Hit(Player(1).HeldSpaceStation);
        // Losing Player(1) leaves one human and no bots, which ends the game.
        Assert.Contains("ShotHit -> EndGame", Logged);
    }

    [Fact]
    public void The_level_places_entities_inside_the_screen_apart_in_the_counts_of_the_options()
    {
        Play();
        var entities = Entities();
        // Each placed entity logs one "Placed " line, so the two counts must match.
        Assert.Equal(entities.Length, Logged.Split("Placed ").Length - 1);
        foreach (var kind in new[] { "stars", "large planets", "small planets" })
            Assert.InRange(int.Parse(System.Text.RegularExpressions.Regex.Match(Logged, $"Placing (\\d+) {kind}").Groups[1].Value), 1, 3);
        Assert.Contains("Placing 0 anomalies.", Logged);
        foreach (var e in entities)
        {
            // The view is 16:9 with a half-height of 6, so x stays within ±6 * 16 / 9 ≈ ±10.67.
            // Any two entities keep a gap of more than 0.5 beyond the sum of their radii.
            Assert.InRange(e.transform.position.x, -6 * 16 / 9f, 6 * 16 / 9f);
            Assert.InRange(e.transform.position.y, -6f, 6f);
            Assert.All(entities.Where(o => o != e), o => Assert.True(Vector2.Distance(o.transform.position, e.transform.position) > 0.5f + ((CircleCollider2D)e).radius + ((CircleCollider2D)o).radius));
            var renderer = e.GetComponent<SpriteRenderer>();
            var planet = e.transform.parent.name.StartsWith("Planet");
            // Planets are tinted away from white and take a sprite from their type's variants; the
            // type is the parent's name without "(Clone)". Other entities stay white.
            Assert.Equal(planet, renderer.color.r != 1 || renderer.color.g != 1 || renderer.color.b != 1);
            if (planet)
                Assert.Contains(renderer.sprite, Assets.PlanetSprites.variantSprites[(SolarEntityType)System.Enum.Parse(typeof(SolarEntityType), e.transform.parent.name.Replace("(Clone)", ""))]);
        }

        // With every category set to LOTS, the reloaded level can't fit them all and logs a failed
        // placement.
        foreach (var category in StaticData.levelGenerationEditor.entityQuantities.Keys.ToList())
            StaticData.levelGenerationEditor.entityQuantities[category] = Quantity.LOTS;
        Host.Load(1);
        Host.Frame();
        Assert.Contains("Could not place", Logged);
    }

    [Fact]
    public void A_hit_steps_the_station_and_doubles_its_spin_and_the_third_stage_destroys_it()
    {
        Play("Play", new Vector2(-6, 0), Vector2.zero);
        var bot = Player(1).HeldSpaceStation;
        Aim(new Vector2(1, 0));
        Run("click Fire");
        WaitFor("ShotFired -> ShotHit");
        var graphics = bot.transform.Find("Graphics");
        // One hit moves the bot's station from Stage1 to Stage2, and its graphics turn once every
        // 5 seconds.
        Assert.Equal(new[] { false, true, false }, new[] { "Stage1", "Stage2", "Stage3" }.Select(s => graphics.Find(s).gameObject.activeSelf));
        Assert.Equal(5f, Field<float>(graphics.GetComponent<RotateMe>(), "secondsPerRotation"));

        var human = Player(0).HeldSpaceStation;
        for (int i = 0; i < 3; i++)
            Hit(human);
        // A frame passes before checking that the station is gone and its player dead.
        Host.Frame();
        Assert.True(human == null);
        Assert.False(Player(0).IsAlive);
        Assert.Contains("ShotHit -> EndGame", Logged); // no human is left

        int wants = 0;
        // Across 400 calls of SetStage(2) the wish to hyperspace is set in 220 to 300 of them,
        // that is 55% to 75%.
        for (int i = 0; i < 400; i++)
        {
            Call(bot, "SetStage", 2);
            wants += Player(1).AIWantsToHSpaceNextTurn ? 1 : 0;
        }
        Assert.InRange(wants, 220, 300);
    }

    [Fact]
    public void Hyperspace_moves_every_station_to_a_free_spot_and_broadcasts_it()
    {
        Play();
        Assert.Contains("Hyperspace found", Logged);
        // The positions before the jump, so that each station can be shown to have moved.
        var before = DungeonMaster.instance.Players.Select(p => (Vector2)p.HeldSpaceStation.transform.position).ToArray();
        var effects = Find<ParticleSystem>("Effects");
        int emitted = effects.particleCount;
        Assert.True(Find<LineRenderer>("Prediction").positionCount > 0);
        Run("click Hyperspace");
        Assert.Contains("StartTurn -> HSpaceStart", Logged);
        // Hyperspace adds two particles, clears the prediction line and hides the target.
        Assert.Equal(emitted + 2, effects.particleCount);
        Assert.Equal(0, Find<LineRenderer>("Prediction").positionCount);
        Assert.False(Find<SpriteRenderer>("Target").enabled);
        for (int i = 0; i < 2; i++)
        {
            var now = (Vector2)Player(i).HeldSpaceStation.transform.position;
            Assert.NotEqual(before[i], now);
            // No solar entity collider lies within 0.75 of a new spot; the mask holds only the
            // entity layer's bit.
            Assert.Equal(0, Physics2D.OverlapCircleNonAlloc(now, 0.75f, new Collider2D[4], 1 << Assets.SolarEntityLayer));
        }
        // A hyperspace turn ends within 2.1 seconds.
        WaitFor("ShotHit/HSpaceEnd -> EndTurn", 2.1f);
    }

    [Fact]
    public void With_every_spot_in_sight_hyperspace_takes_the_first_free_one()
    {
        // With four stations the search finds no candidate and falls back to the first position
        // free of collisions.
        Play("Practice", new Vector2(-6, 0), new Vector2(6, 0), new Vector2(0, 4), new Vector2(0, -4));
        Run("click Hyperspace");
        Assert.Contains("Hyperspace found 0 candidates.", Logged);
        Assert.Contains("Hyperspaced to backup first non collision position", Logged);
    }

    [Fact]
    public void Dragging_aims_one_to_two_units_out_and_each_player_keeps_its_aim()
    {
        Run("click Player2");
        Play();
        var station = (Vector2)Player(0).HeldSpaceStation.transform.position;
        var target = GameObject.Find("Target").transform;
        // Aim length clamps to 1 to 2 units. A drag to (100, 0) puts the target 2 units out in
        // that direction, and one just 0.2 above the station puts it 1 unit out.
        Run("drag 100 0");
        Assert.Equal(2f, ((Vector2)target.position - station).magnitude, 3);
        Assert.True((((Vector2)target.position - station).normalized - (new Vector2(100, 0) - station).normalized).magnitude < 0.01f);
        Run($"drag {station.x} {station.y + 0.2f}");
        var aim = (Vector2)target.position - station;
        Assert.Equal(1f, aim.magnitude, 3);

        var drag = target.GetComponent<TargetUIInteraction>();
        // While a drag is in progress Fire does nothing; after the drag ends, Fire shoots and
        // hides the target.
        drag.OnBeginDrag(new PointerEventData());
        Run("click Fire");
        drag.OnEndDrag(new PointerEventData());
        Assert.DoesNotContain("ShotFired", Logged);
        Run("click Fire");
        Assert.False(target.GetComponent<SpriteRenderer>().enabled);
        WaitFor("-> EndTurn");
        Run("click NextTurn");
        var other = (Vector2)Player(1).HeldSpaceStation.transform.position;
        // Player(1)'s first aim sits 1.5 units from its station towards the origin.
        Assert.True(((Vector2)target.position - (other - other.normalized * 1.5f)).magnitude < 0.01f);
        Turn();
        // Back on Player(0)'s turn, its last aim is restored relative to its station.
        Assert.True(((Vector2)target.position - (station + aim)).magnitude < 0.01f);
    }

    [Fact]
    public void The_prediction_follows_the_shot_to_the_first_collider_for_humans_only()
    {
        Play("Play", new Vector2(-6, 0), Vector2.zero);
        var cannon = Player(0).HeldSpaceStation.GetComponentInChildren<ProjectileCannon>();
        // Aimed at power 1.5 along +x from (-6, 0), the prediction runs flat along y = 0 and ends
        // between x = -1 and -0.45, short of the bot's station at the origin.
        cannon.SetFiringVector(new Vector2(1, 0) * 1.5f);
        cannon.DoPredictionUI();
        Host.Frame();
        var line = Find<LineRenderer>("Prediction");
        var points = Enumerable.Range(0, line.positionCount).Select(line.GetPosition).ToArray();
        Assert.True(points.Length > 5);
        Assert.All(points, p => Assert.Equal(0f, p.y, 3));
        Assert.InRange(points.Last().x, -1f, -0.45f);
        var controller = Find<PredictionController>("Prediction");
        // Disabling the controller must drop all its listeners.
        controller.enabled = false;
        Assert.Equal(0, Listeners(controller));
        controller.enabled = true;
        Run("click Fire");
        // Firing clears the line, and it stays empty while the bot aims.
        Assert.Equal(0, line.positionCount);
        WaitFor("AI initial aim pass");
        Assert.Equal(0, line.positionCount);
    }

    [Fact]
    public void One_shot_a_turn_ends_on_its_first_collision_and_a_station_hit_is_told()
    {
        Play("Play", new Vector2(-6, 0), Vector2.zero);
        int hits = 0, shakes = 0;
        EventManager.StartListening(GameEvent.ShotHitPlayer, () => hits++);
        EventManager.StartListening(GameEvent.CameraShake_Small, () => shakes++);
        Aim(new Vector2(1, 0));
        // A second Fire click in the same turn adds no projectile.
        Run("click Fire", "click Fire");
        Assert.Single(Object.FindObjectsOfType<Projectile>(), p => p.name == "Projectile(Clone)");
        WaitFor("ShotFired -> ShotHit", 1);
        Host.Frame();
        // The station hit is announced once with one small shake, and the projectile is gone a
        // frame later.
        Assert.Equal((1, 1), (hits, shakes));
        Assert.Null(Shot());
    }

    [Fact]
    public void A_boundary_hit_does_not_shake_and_a_shot_that_hits_nothing_ends_after_sixty_seconds()
    {
        Run("click Player2");
        Play("Play", new Vector2(-6, 0), new Vector2(0, 5));
        int shakes = 0;
        EventManager.StartListening(GameEvent.CameraShake_Small, () => shakes++);
        Aim(Vector2.down);
        // The downward shot ends without a small shake.
        Turn();
        Assert.Equal(0, shakes);
        GameObject.Find("Boundary").SetActive(false);
        Aim(new Vector2(1, 0));
        // With the boundary off, the shot flies on. At 59 s only the first turn's ShotHit is
        // logged, and the second comes within 1.2 s more, at the sixty-second limit.
        Run("click Fire", "wait 59");
        Assert.Single(Logged.Split("ShotFired -> ShotHit").Skip(1));
        WaitFor("ShotFired -> ShotHit", 1.2f);
    }

    [Fact]
    public void A_bot_searches_then_fires_towards_the_nearest_station()
    {
        Run("click Bots");
        Play("Play", new Vector2(-6, 0), new Vector2(6, 2));
        Aim(Vector2.down);
        Run("click Fire");
        WaitFor("AI initial aim pass");
        Assert.Contains("ROBOT DETECTED!", Logged);
        Assert.False(Find<SpriteRenderer>("Target").enabled);
        WaitFor("StartTurn -> ShotFired");
        var fired = Player(1).HeldSpaceStation.GetComponentInChildren<ProjectileCannon>().PoweredFiringVector();
        // From the bot at (6, 2), the nearest station at (-6, 0) lies along (-12, -2); the fired
        // vector must be within 6° of it.
        Assert.InRange(Vector2.SignedAngle(fired, new Vector2(-12, -2)), -6f, 6f);
    }

    [Fact]
    public void A_bot_that_wants_to_hyperspace_does_that_instead()
    {
        Play();
        Player(1).AIWantsToHSpaceNextTurn = true;
        Run("click Fire");
        WaitFor("ROBOT DETECTED!");
        // Searching only the log after the last ROBOT line checks this bot turn's own transition.
        Assert.Contains("StartTurn -> HSpaceStart", Logged.Substring(Logged.LastIndexOf("ROBOT")));
        Assert.DoesNotContain("AI initial aim pass", Logged);
    }

    [Fact]
    public void Each_shot_leaves_a_trail_for_its_players_next_turn_and_old_trails_go()
    {
        Run("click Player2");
        Play("Play", new Vector2(-6, 0), new Vector2(6, 3));
        Aim(Vector2.down);
        Turn();
        Aim(Vector2.down);
        Turn();
        var trails = Object.FindObjectsOfType<LineRenderer>().Where(l => l.transform.parent?.name == "Trails").ToArray();
        Assert.Equal(4, trails.Length); // a line for each player in rounds 1 and 2
        Assert.True(trails[0].enabled && trails[0].positionCount > 0);
        Assert.False(trails[1].enabled);
        Turn();
        Run("click Hyperspace");
        WaitFor("-> EndTurn");
        Run("click NextTurn");
        Assert.True(trails[0] == null && trails[1] == null); // round 3 removes round 1's
        Assert.DoesNotContain(Object.FindObjectsOfType<LineRenderer>(), l => l.transform.parent?.name == "Trails" && l.enabled);
    }

    [Fact]
    public void A_shot_into_a_wormhole_leaves_from_the_other_at_the_same_offset_and_its_trail_breaks()
    {
        Play("Play", new Vector2(-6, 4.5f), new Vector2(0, -3));
        int wormholes = 0;
        EventManager.StartListening(GameEvent.Wormhole, () => wormholes++);
        Aim(new Vector2(-1, 0));
        Run("click Fire");
        // Frames run until the Wormhole event fires, for at most 20 frames.
        for (int i = 0; i < 20 && wormholes == 0; i++)
            Host.Frame();
        // Measured from (8.5, -4.5), the shot's y offset is 0 and its x offset is within 0.6.
        var offset = (Vector2)Shot().transform.position - new Vector2(8.5f, -4.5f);
        Assert.Equal(0f, offset.y, 3);
        Assert.InRange(offset.x, -0.6f, 0.6f);
        Host.Frame();
        Assert.Equal(1, wormholes);
        // Three lines lie under Trails after the shot passes through the wormhole.
        Assert.Equal(3, Object.FindObjectsOfType<LineRenderer>().Count(l => l.transform.parent?.name == "Trails"));
    }

    [Fact]
    public void A_shot_that_grazes_a_wormhole_goes_through_once_at_most_and_ends_its_turn()
    {
        // The station at y = -3.901 fires along +x past a wormhole. The turn must still end within
        // 5 s, with at most one pass through.
        Play("Play", new Vector2(0, -3.901f), new Vector2(-6, 3));
        int wormholes = 0;
        EventManager.StartListening(GameEvent.Wormhole, () => wormholes++);
        Aim(new Vector2(1, 0));
        Run("click Fire");
        WaitFor("-> EndTurn", 5);
        Assert.InRange(wormholes, 0, 1);
    }

    [Fact]
    public void Each_hit_cracks_a_planet_further_until_it_breaks_into_asteroids()
    {
        Run("click Player2");
        Play("Play", new Vector2(-6, 0), new Vector2(0, 5));
        var planet = Object.Instantiate(Assets.SolarEntities[SolarEntityType.PlanetLarge], Vector3.zero, Quaternion.identity);
        var cracks = planet.transform.Find("Graphics").Find("Cracks").GetComponent<SpriteRenderer>();
        int shakes = 0;
        EventManager.StartListening(GameEvent.CameraShake_Medium, () => shakes++);
        Aim(new Vector2(1, 0));
        Turn();
        // The first hit gives the Cracks1 sprite and the second Cracks2.
        Assert.Equal("Cracks1", cracks.sprite.name);
        Aim(Vector2.down);
        Turn();
        Assert.Equal("Cracks2", cracks.sprite.name);
        Aim(new Vector2(1, 0));
        Run("click Fire");
        WaitFor("ShotFired -> ShotHit");
        Host.Frame();
        // The third hit destroys the planet with one medium shake. It leaves four asteroids moving
        // at 1.2 to 1.8, each in its own 10° band of direction.
        Assert.True(planet == null);
        Assert.Equal(1, shakes);
        var asteroids = Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.name == "Asteroid(Clone)").ToArray();
        Assert.Equal(4, asteroids.Length);
        Assert.All(asteroids, a => Assert.InRange(a.velocity.magnitude, 1.2f, 1.8f));
        Assert.Equal(4, asteroids.Select(a => Mathf.RoundToInt(Vector2.SignedAngle(Vector2.up, a.velocity) / 10)).Distinct().Count());
    }
}
