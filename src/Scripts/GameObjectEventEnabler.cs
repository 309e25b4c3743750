/*
 * Turns groups of GameObjects on or off in response to game state events. Three arrays are
 * activated on turn start, shot hit and hyperspace end, and three are deactivated on shot fired,
 * hyperspace start and end turn. Subscriptions exist only while the component is enabled.
 * OnDisable mirrors OnEnable pair by pair.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class GameObjectEventEnabler : SerializedMonoBehaviour
{

    [SerializeField]
    private GameObject[] ToOn_StartTurn;
    [SerializeField]
    private GameObject[] ToOn_ShotHit;
    [SerializeField]
    private GameObject[] ToOn_HSpaceEnd;

    [SerializeField]
    private GameObject[] ToOff_ShotFired;
    [SerializeField]
    private GameObject[] ToOff_HSpaceStart;
    [SerializeField]
    private GameObject[] ToOff_EndTurn;

    /// <summary>
    /// Each handler is registered here and removed in OnDisable with the same event and method;
    /// keep the two lists matched.
    /// </summary>
    private void OnEnable()
    {
        EventManager.StartListening(GameEvent.State_StartTurn, OnStartTurn);
        EventManager.StartListening(GameEvent.State_ShotHit, OnShotHit);
        EventManager.StartListening(GameEvent.State_HSpaceEnd, OnHSpaceEnd);

        EventManager.StartListening(GameEvent.State_ShotFired, OnShotFired);
        EventManager.StartListening(GameEvent.State_HSpaceStart, OnHSpaceStart);
        EventManager.StartListening(GameEvent.State_EndTurn, OnEndTurn);
    }

    private void OnDisable()
    {
        EventManager.StopListening(GameEvent.State_StartTurn, OnStartTurn);
        EventManager.StopListening(GameEvent.State_ShotHit, OnShotHit);
        EventManager.StopListening(GameEvent.State_HSpaceEnd, OnHSpaceEnd);

        EventManager.StopListening(GameEvent.State_ShotFired, OnShotFired);
        EventManager.StopListening(GameEvent.State_HSpaceStart, OnHSpaceStart);
        EventManager.StopListening(GameEvent.State_EndTurn, OnEndTurn);
    }

    private void OnStartTurn() => SetObjectsState(ToOn_StartTurn, true);
    private void OnShotHit() => SetObjectsState(ToOn_ShotHit, true);
    private void OnHSpaceEnd() => SetObjectsState(ToOn_HSpaceEnd, true);
    private void OnShotFired() => SetObjectsState(ToOff_ShotFired, false);
    private void OnHSpaceStart() => SetObjectsState(ToOff_HSpaceStart, false);
    private void OnEndTurn() => SetObjectsState(ToOff_EndTurn, false);

    /// <summary>
    /// An empty array does nothing, and setting an object to its current state has no effect. If an
    /// array holds this component's own GameObject, deactivating it runs OnDisable and drops all
    /// these subscriptions.
    /// </summary>
    private void SetObjectsState(GameObject[] gos, bool isEnabled)
    {
        foreach (var go in gos)
        {
            go.SetActive(isEnabled);
        }
    }
}
