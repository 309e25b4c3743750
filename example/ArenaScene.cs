// The Arena scene as Unity's scene file would hold it, and the parts that TargetPractice shares with it.
using System.Collections.Generic;
using System.Linq;
using PELLERIX.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays out the game scenes' objects in code: each component's serialized fields are filled through
/// Set by field name, and a component that another needs is created first and then passed in.
/// </summary>
public static class ArenaScene
{
    /// <summary>
    /// The shared game objects come first; the two wormholes and the Arena analytics are what Arena
    /// has and TargetPractice does not.
    /// </summary>
    public static void Build()
    {
        BuildGame(false);
        var first = Wormhole("WormholeA", new Vector2(-8.5f, 4.5f));
        var second = Wormhole("WormholeB", new Vector2(8.5f, -4.5f));
        // The link is set on both ends, so each wormhole points at the other.
        first.linkedWormhole = second;
        second.linkedWormhole = first;
        new GameObject("Analytics").AddComponent<AnalyticsArena>()
            .Set("aiSetting", Assets.AiSetting).Set("sfxVolume", Assets.SfxVolume).Set("musicVolume", Assets.MusicVolume);
    }

    /// <summary>
    /// With practice true, each score row also gets a turn-count text and a score-per-turn text;
    /// otherwise the rows show only the score and the station.
    /// </summary>
    public static void BuildGame(bool practice)
    {
        var camera = Assets.MainCamera();
        camera.gameObject.AddComponent<CameraShaker>().Set("_camera", camera).Set("_transform", camera.transform);
        var boundary = new GameObject("Boundary", typeof(EdgeCollider2D), typeof(AudioSource)) { tag = "Boundary", layer = Assets.BoundaryLayer };
        // The half-width assumes a 16:9 screen and is taken from the camera's orthographic
        // half-height, with a 0.5 margin on both axes; for size 5, w = 5 * 16 / 9 + 0.5 ≈ 9.39 and
        // h = 5.5.
        float w = camera.orthographicSize * 16 / 9 + 0.5f, h = camera.orthographicSize + 0.5f;
        // The fifth point repeats the first, so the open edge chain closes into a rectangle.
        boundary.GetComponent<EdgeCollider2D>().points = new[] { new Vector2(-w, -h), new Vector2(-w, h), new Vector2(w, h), new Vector2(w, -h), new Vector2(-w, -h) };
        boundary.AddComponent<NormaliseBoundarySize>().Set("c_camera", camera);
        // The boundary plays its sound on collisions rather than on events, so both event lists
        // are empty.
        Sound(boundary, new GameEvent[0], new GameEvent[0]).Set("playOnCollision", true);

        var stations = new GameObject("SpaceStations");
        var entities = new GameObject("SolarEntities");
        var trails = new GameObject("Trails");
        var master = new GameObject("DungeonMaster");
        // The layer index becomes a mask with one bit set, so layer 8 would give 256.
        var levelCreator = master.AddComponent<LevelCreator>().Set("_solarEntityHolder", entities).Set("solarEntityLayer", (LayerMask)(1 << Assets.SolarEntityLayer))
            .Set("solarEntityPrefabs", Assets.SolarEntities).Set("solarEntityOrbitRadius", Assets.OrbitRadius);
        var playerSetup = master.AddComponent<PlayerSetup>().Set("spaceStationPrefab", Assets.Station).Set("targetStationPrefab", Assets.TargetStation);
        // DungeonMaster is handed the LevelCreator and PlayerSetup that were just added to the
        // same object.
        master.AddComponent<DungeonMaster>().Set("_levelCreator", levelCreator).Set("_playerSetup", playerSetup).Set("_spaceStationHolder", stations);
        master.AddComponent<ScoreKeeper>();
        master.AddComponent<TrailKeeper>().Set("_trailsHolder", trails).Set("_LineRendererPrefab", Assets.TrailLine);

        var input = new GameObject("Input");
        input.AddComponent<KeyboardInput>().Set("angleChangeEvent", DataGameEvent.FiringAngleChange).Set("powerChangeEvent", DataGameEvent.FiringPowerChange)
            .Set("warpEvent", GameEvent.HyperspaceStart).Set("fireEvent", GameEvent.FireShot).Set("quitEvent", GameEvent.LoadLevel);
        input.AddComponent<HandleAndroidBackButton>().Set("navigationType", "LoadLevel").Set("levelEvent", GameEvent.LoadLevel);
        input.AddComponent<Dev_LoadMainMenu>();
        // From either game scene, LoadLevel leads back to Title.
        Assets.LevelLoader(new Dictionary<GameEvent, string> { { GameEvent.LoadLevel, "Title" } });

        var prediction = new GameObject("Prediction", typeof(LineRenderer));
        // The emitter is created inline on the same object and handed to the controller, together
        // with the object's LineRenderer.
        prediction.AddComponent<PredictionController>()
            .Set("_emitter", prediction.AddComponent<PredictionEmitter>().Set("_lineRenderer", prediction.GetComponent<LineRenderer>()));
        var effects = new GameObject("Effects", typeof(ParticleSystem));
        effects.AddComponent<PlayEffect>().Set("_particleSystem", effects.GetComponent<ParticleSystem>()).Set("eventToPlayEffect", new List<DataGameEvent>
            { DataGameEvent.CollisionAtPosition, DataGameEvent.HyperspaceAtPosition, DataGameEvent.StationDestroyedAtPosition });
        Assets.Starfield();
        var music = Assets.Music();
        music.gameObject.AddComponent<FadeSoundOutOnEvent>().Set("_audioSource", music).Set("gameEvent", GameEvent.State_EndGame);
        // The shot sound starts when a shot is fired and stops when it hits.
        Sound(new GameObject("ShotSound", typeof(AudioSource)), new[] { GameEvent.State_ShotFired }, new[] { GameEvent.State_ShotHit });
        Sound(new GameObject("HitSound", typeof(AudioSource)), new[] { GameEvent.Interaction_SpaceStationHit, GameEvent.Interaction_PlanetHit }, new GameEvent[0]);
        Sound(new GameObject("ExplosionSound", typeof(AudioSource)), new[] { GameEvent.Interaction_SpaceStationDestroyed, GameEvent.Interaction_PlanetDestroyed }, new GameEvent[0]);

        var ui = new GameObject("UI", typeof(Canvas));
        // The target is a trigger on the UI layer under the canvas; Game.Drag finds it by the name
        // "Target" and needs this collider to be enabled.
        var target = Assets.Child(ui, "Target", typeof(SpriteRenderer), typeof(CircleCollider2D));
        target.layer = Assets.UILayer;
        target.GetComponent<SpriteRenderer>().sprite = new Sprite("Target", 0.5f);
        target.GetComponent<CircleCollider2D>().isTrigger = true;
        target.AddComponent<TargetUIInteraction>().Set("_spriteRenderer", target.GetComponent<SpriteRenderer>()).Set("_collider2D", target.GetComponent<CircleCollider2D>());

        var controls = Assets.Child(ui, "FiringControls", typeof(Animator));
        // Starting in the Close state keeps the firing buttons off screen, and so not clickable,
        // until UIShowFiringControls opens them.
        controls.GetComponent<Animator>().state = "Close";
        controls.AddComponent<Layout_ItemBar>().Set("animator", controls.GetComponent<Animator>()).Set("gameEventAnimatorTriggers", new Dictionary<GameEvent, string>
            { { GameEvent.UIShowFiringControls, "open" }, { GameEvent.UIHideFiringControls, "close" } });
        var buttons = new[] { Assets.Button(controls, "Fire", "Fire", controls.AddComponent<SafeFireButton>().OnPress).gameObject,
            Assets.Button(controls, "Hyperspace", "Hyperspace", Fires(controls, GameEvent.HyperspaceStart)).gameObject };
        var none = new GameObject[0];
        // Fire and Hyperspace are switched on at the start of a turn and off once a shot is fired
        // or hyperspace starts; every other slot gets an empty array.
        ui.AddComponent<GameObjectEventEnabler>().Set("ToOn_StartTurn", buttons).Set("ToOn_ShotHit", none).Set("ToOn_HSpaceEnd", none)
            .Set("ToOff_ShotFired", buttons).Set("ToOff_HSpaceStart", buttons).Set("ToOff_EndTurn", none);

        var postTurn = Assets.Child(ui, "PostTurn", typeof(Animator));
        postTurn.GetComponent<Animator>().state = "Close";
        // The post-turn panel opens on UIShowPostTurnScreen and closes again when the next turn
        // starts.
        postTurn.AddComponent<StaticPanel>().Set("animator", postTurn.GetComponent<Animator>()).Set("gameEventAnimatorTriggers", new Dictionary<GameEvent, string>
            { { GameEvent.UIShowPostTurnScreen, "open" }, { GameEvent.State_StartTurn, "close" } });
        Assets.Button(postTurn, "NextTurn", "Next turn", Fires(postTurn, GameEvent.CheckNewTurn));
        Assets.Button(ui, "Menu", "Menu", Fires(ui, GameEvent.LoadLevel));

        var scores = Assets.Child(ui, "Scores");
        // Range(1, 4) yields 1 to 4, so four rows, Score1 to Score4, are made, each with a Station
        // child image.
        var setters = Enumerable.Range(1, 4).Select(i =>
        {
            var score = Assets.Child(scores, "Score" + i, typeof(Text), typeof(Image));
            var setter = score.AddComponent<UIScoreSetter>().Set("text_score", score.GetComponent<Text>()).Set("backgroundImage", score.GetComponent<Image>())
                .Set("playerImage", Assets.Child(score, "Station" + i).AddComponent<Image>()).Set("highlightSprite", new Sprite("Highlight", 1));
            if (practice)
                setter.Set("text_turns", Assets.Text(score, "Turns", "")).Set("text_avg", Assets.Text(score, "ScorePerTurn", ""));
            // Rows start hidden; UIScoreBoard activates one row for each player at the end of the
            // game.
            score.SetActive(false);
            return setter;
        }).ToArray();
        scores.AddComponent<UIScoreBoard>().Set("stationSprites", Assets.StationSprites).Set("scoreSetters", setters);

        Assets.Fader(music, GameEvent.LoadLevel);
    }

    /// <summary>
    /// Each call adds one more FireEvent to holder, holding only e, and returns its FireDefault for
    /// a button to call.
    /// </summary>
    private static System.Action Fires(GameObject holder, GameEvent e) =>
        holder.AddComponent<FireEvent>().Set("defaultEvents", new List<GameEvent> { e }).FireDefault;

    /// <summary>
    /// Expects source to have an AudioSource already, as every caller creates it with one.
    /// </summary>
    private static PlaySFX Sound(GameObject source, GameEvent[] playOn, GameEvent[] stopOn) =>
        source.AddComponent<PlaySFX>().Set("_audioSource", source.GetComponent<AudioSource>()).Set("volumeLevel", Assets.SfxVolume)
            .Set("playOnEvents", playOn.ToList()).Set("stopOnEvents", stopOn.ToList());

    /// <summary>
    /// Makes a trigger circle on the solar entity layer at the given position and returns its
    /// Wormhole component, not yet linked.
    /// </summary>
    private static Wormhole Wormhole(string name, Vector2 position)
    {
        var wormhole = new GameObject(name, typeof(SpriteRenderer), typeof(CircleCollider2D)) { layer = Assets.SolarEntityLayer };
        wormhole.transform.position = position;
        wormhole.GetComponent<SpriteRenderer>().sprite = new Sprite("Wormhole", 1f);
        wormhole.GetComponent<CircleCollider2D>().isTrigger = true;
        return wormhole.AddComponent<Wormhole>();
    }
}
