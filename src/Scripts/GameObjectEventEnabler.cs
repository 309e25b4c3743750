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

    private void OnEnable()
    {
        EventManager.StartListening(GameEvent.State_StartTurn, () => SetObjectsState(ToOn_StartTurn, true));
        EventManager.StartListening(GameEvent.State_ShotHit, () => SetObjectsState(ToOn_ShotHit, true));
        EventManager.StartListening(GameEvent.State_HSpaceEnd, () => SetObjectsState(ToOn_HSpaceEnd, true));

        EventManager.StartListening(GameEvent.State_ShotFired, () => SetObjectsState(ToOff_ShotFired, false));
        EventManager.StartListening(GameEvent.State_HSpaceStart, () => SetObjectsState(ToOff_HSpaceStart, false));
        EventManager.StartListening(GameEvent.State_EndTurn, () => SetObjectsState(ToOff_EndTurn, false));
    }

    private void OnDisable()
    {
        EventManager.StopListening(GameEvent.State_StartTurn, () => SetObjectsState(ToOn_StartTurn, true));
        EventManager.StopListening(GameEvent.State_ShotHit, () => SetObjectsState(ToOn_ShotHit, true));
        EventManager.StopListening(GameEvent.State_HSpaceEnd, () => SetObjectsState(ToOn_HSpaceEnd, true));

        EventManager.StopListening(GameEvent.State_ShotFired, () => SetObjectsState(ToOff_ShotFired, false));
        EventManager.StopListening(GameEvent.State_HSpaceStart, () => SetObjectsState(ToOff_HSpaceStart, false));
        EventManager.StopListening(GameEvent.State_EndTurn, () => SetObjectsState(ToOff_EndTurn, false));
    }

    private void SetObjectsState(GameObject[] gos, bool isEnabled)
    {
        foreach (var go in gos)
        {
            go.SetActive(isEnabled);
        }
    }
}
