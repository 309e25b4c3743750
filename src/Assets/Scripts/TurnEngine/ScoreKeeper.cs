/*
 * Awards the current player points while a shot is in flight and when a station is hit. A fired
 * shot restarts the timer and turns collection on, and the end of the turn turns it off. In
 * between, Update raises ProjectileTimeScoreTimer once per time unit. Points are added only when
 * the separate ProjectileTimeScoreTimerTriggered and StationHitScoreTriggered events arrive, each
 * crediting whoever DungeonMaster reports as the current player.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

//----------------------
//Award the current player score for each time unit a shot is in flight and for each station hit
//----------------------
public class ScoreKeeper : SerializedMonoBehaviour
{
    [ShowInInspector] [ReadOnly] private bool isCollectScorePerSecond;
    [ShowInInspector] [ReadOnly] private float timeLastScore;

    [SerializeField] private int scorePerTimeUnit = 20;
    [SerializeField] [Range(0.1f, 2f)] private float timeUnitInSeconds = 0.5f;
    [SerializeField] private int scorePerHit = 200;

    private void OnEnable() {
        // Resetting the timestamp on each shot puts the first tick a full time unit after firing,
        // instead of firing at once from a stale value.
        EventManager.StartListening(GameEvent.State_ShotFired, ResetTimeLastScore);
        EventManager.StartListening(GameEvent.State_ShotFired, StartCollectScore);
        EventManager.StartListening(GameEvent.State_EndTurn, StopCollectScore);

        EventManager.StartListening(GameEvent.StationHitScoreTriggered, AddHitScore);
        EventManager.StartListening(GameEvent.ProjectileTimeScoreTimerTriggered, AddTimedScore);
    }

    private void OnDisable() {
        EventManager.StopListening(GameEvent.State_ShotFired, ResetTimeLastScore);
        EventManager.StopListening(GameEvent.State_ShotFired, StartCollectScore);
        EventManager.StopListening(GameEvent.State_EndTurn, StopCollectScore);

        EventManager.StopListening(GameEvent.StationHitScoreTriggered, AddHitScore);
        EventManager.StopListening(GameEvent.ProjectileTimeScoreTimerTriggered, AddTimedScore);
    }

    private void ResetTimeLastScore() {
        timeLastScore = Time.time;
    }

    private void StartCollectScore() {
        isCollectScorePerSecond = true;
    }

    private void StopCollectScore() {
        isCollectScorePerSecond = false;
    }

    private void Update() {
        if (isCollectScorePerSecond && Time.time - timeLastScore > timeUnitInSeconds) {
            TriggerTimedScore();
        }
    }

    private void TriggerTimedScore() {
        EventManager.TriggerEvent(GameEvent.ProjectileTimeScoreTimer);
        // Restarting from the current time, rather than adding timeUnitInSeconds, allows at most
        // one tick per frame, about two per second at the default 0.5 s.
        timeLastScore = Time.time;
    }

    private void AddTimedScore() {
        DungeonMaster.instance.CurrentPlayer.Score += scorePerTimeUnit;
    }

    private void AddHitScore() {
        DungeonMaster.instance.CurrentPlayer.Score += scorePerHit;
    }
}
