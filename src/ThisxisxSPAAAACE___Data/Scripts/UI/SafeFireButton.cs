/*
 * Raises FireShot from a UI press unless DungeonMaster reports a prediction request in progress.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SafeFireButton : MonoBehaviour
{
    public void OnPress()
    {
        if(!DungeonMaster.instance.UserRequestingPrediction)
            EventManager.TriggerEvent(GameEvent.FireShot);
    }
}
