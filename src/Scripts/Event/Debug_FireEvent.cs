/*
 * Inspector buttons that fire a chosen GameEvent, or a chosen DataGameEvent with the data field as
 * payload, through the global event managers.
 */
using UnityEngine;

using Sirenix.OdinInspector;
public class Debug_FireEvent : MonoBehaviour
{
    #region GameEvent
    [SerializeField, TabGroup("GameEvent")] private GameEvent gameEvent;
    [Button, TabGroup("GameEvent")]
    private void FireGameEvent()
    {
        EventManager.TriggerEvent(gameEvent);
    }
  
    #endregion
    #region DataGameEvent
    [SerializeField, TabGroup("DataGameEvent")] private DataGameEvent dataGameEvent;

    [SerializeField, TabGroup("DataGameEvent")] private object data;

    [Button, TabGroup("DataGameEvent")]
    private void FireDataGameEvent()
    {
        DataEventManager.TriggerEvent(dataGameEvent, data);
    }
    #endregion
}
