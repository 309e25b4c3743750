/*
 * Tracks the game's phase as a state machine driven by EventManager. Each transition removes the
 * current handlers, subscribes handlers only for the events valid in the next phase, then sets
 * CurrentState, which re-broadcasts the phase as a State_ event for listeners such as
 * DungeonMaster. Phases run StartGame, StartRound, StartTurn, then either ShotFired and ShotHit or
 * HSpaceStart and HSpaceEnd, then EndTurn, which leads to another turn or to EndRound. EndGame can
 * follow ShotHit or EndRound, and an event arriving in a phase that has no handler for it causes
 * no transition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

public class GameState
{
    /// <summary>
    /// Every pair passed to Subscribe, so UnsubscribeAll can stop each one.
    /// </summary>
    private List<KeyValuePair<GameEvent, Action>> allListeners = new List<KeyValuePair<GameEvent, Action>>();
    
    public GameState()
    {
        // A new instance waits for NewGame only.
        Subscribe(GameEvent.NewGame, Null_to_StartGame);
    }

    private GameEvent currentState;
    
    public GameEvent CurrentState
    {
        get { return currentState; }
        // Setting the state also triggers it as an event, so listeners see each phase change as it
        // happens.
        private set
        {
            currentState = value;
            EventManager.TriggerEvent(value);
        }
    }

    private void Null_to_StartGame()
    {
        Debug.Log("Null -> StartGame: " + Time.time);
        UnsubscribeAll();
        Subscribe(GameEvent.NewRound, StartGame_to_StartRound);
        CurrentState = GameEvent.State_StartGame;
    }

    private void StartGame_to_StartRound()
    {
        Debug.Log("StartGame -> StartRound: " + Time.time);
        UnsubscribeAll();
        Subscribe(GameEvent.NewTurn, StartRound_to_StartTurn);
        CurrentState = GameEvent.State_StartRound;
    }

    private void StartRound_to_StartTurn()
    {
        Debug.Log("StartRound -> StartTurn: " + Time.time);
        UnsubscribeAll();
        Subscribe(GameEvent.ShotFired, StartTurn_to_ShotFired);
        Subscribe(GameEvent.HyperspaceStart, StartTurn_to_HSpaceStart);
        // PreWarmTurn is raised before State_StartTurn, so per-turn resets such as
        // DungeonMaster.SetupTurn run before StartTurn listeners.
        EventManager.TriggerEvent(GameEvent.State_PreWarmTurn);
        CurrentState = GameEvent.State_StartTurn;
    }

    private void StartTurn_to_ShotFired()
    {
        Debug.Log("StartTurn -> ShotFired: " + Time.time);
        UnsubscribeAll();
        Subscribe(GameEvent.ShotEnd, ShotFired_to_ShotHit);
        CurrentState = GameEvent.State_ShotFired;
    }

    private void StartTurn_to_HSpaceStart()
    {
        Debug.Log("StartTurn -> HSpaceStart: " + Time.time);
        UnsubscribeAll();
        // DungeonMaster.OnHyperspace fires HyperspaceEnd from inside the State_HSpaceStart
        // broadcast, so the next phase's handler must be subscribed before CurrentState is set.
        Subscribe(GameEvent.HyperspaceEnd, HSpaceStart_to_HSpaceEnd);
        CurrentState = GameEvent.State_HSpaceStart;
    }

    private void ShotFired_to_ShotHit()
    {
        Debug.Log("ShotFired -> ShotHit: " + Time.time);
        UnsubscribeAll();
        Subscribe(GameEvent.EndGame, ShotHit_to_EndGame);
        // Both EndGame and EndTurn are accepted here; whichever arrives first wins, because its
        // transition unsubscribes the other.
        Subscribe(GameEvent.EndTurn, ShotHitHSpaceEnd_to_EndTurn);
        CurrentState = GameEvent.State_ShotHit;
    }

    private void ShotHit_to_EndGame()
    {
        Debug.Log("ShotHit -> EndGame: " + Time.time);
        // Nothing is subscribed after this, so EndGame is a final phase.
        UnsubscribeAll();
        
        CurrentState = GameEvent.State_EndGame;
    }

    private void HSpaceStart_to_HSpaceEnd()
    {
        Debug.Log("HSpaceStart -> HSpaceEnd: " + Time.time);
        UnsubscribeAll();
        Subscribe(GameEvent.EndTurn, ShotHitHSpaceEnd_to_EndTurn);
        CurrentState = GameEvent.State_HSpaceEnd;
    }

    /// <summary>
    /// Shared by the ShotHit and HSpaceEnd branches, which both end a turn here.
    /// </summary>
    private void ShotHitHSpaceEnd_to_EndTurn()
    {
        Debug.Log("ShotHit/HSpaceEnd -> EndTurn: " + Time.time);
        UnsubscribeAll();
        Subscribe(GameEvent.NewTurn, EndTurn_to_StartTurn);
        Subscribe(GameEvent.EndRound, EndTurn_to_EndRound);
        CurrentState = GameEvent.State_EndTurn;
    }

    private void EndTurn_to_StartTurn()
    {
        Debug.Log("EndTurn -> StartTurn: " + Time.time);
        UnsubscribeAll();
        Subscribe(GameEvent.ShotFired, StartTurn_to_ShotFired);
        Subscribe(GameEvent.HyperspaceStart, StartTurn_to_HSpaceStart);
        EventManager.TriggerEvent(GameEvent.State_PreWarmTurn);
        // Same steps as StartRound_to_StartTurn, so a follow-up turn is entered just like the
        // first turn of a round.
        CurrentState = GameEvent.State_StartTurn;
    }

    private void EndTurn_to_EndRound()
    {
        Debug.Log("EndTurn -> EndRound: " + Time.time);
        UnsubscribeAll();
        Subscribe(GameEvent.NewRound, EndRound_to_StartRound);
        Subscribe(GameEvent.EndGame, EndRound_to_EndGame);
        CurrentState = GameEvent.State_EndRound;
    }

    private void EndRound_to_StartRound()
    {
        Debug.Log("EndRound -> StartRound: " + Time.time);
        UnsubscribeAll();
        Subscribe(GameEvent.NewTurn, StartRound_to_StartTurn);
        CurrentState = GameEvent.State_StartRound;
    }

    private void EndRound_to_EndGame()
    {
        Debug.Log("EndRound -> EndGame: " + Time.time);
        UnsubscribeAll();
        CurrentState = GameEvent.State_EndGame;
    }
    
    void Subscribe(GameEvent e, Action a)
    {
        // Registers with EventManager and records the pair so the next transition can remove it.
        EventManager.StartListening(e, a);
        allListeners.Add(new KeyValuePair<GameEvent, Action>(e, a));
    }

    void UnsubscribeAll()
    {
        foreach (var kvp in allListeners)
        {
            EventManager.StopListening(kvp.Key, kvp.Value);
        }
    }
}
