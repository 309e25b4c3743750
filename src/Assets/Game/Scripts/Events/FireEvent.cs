/*
 * Lets a scene object raise game events, either its configured list, triggered in list order, or
 * any single event passed in.
 */
using UnityEngine;
using System.Collections.Generic;


public class FireEvent : MonoBehaviour {
    [SerializeField] List<GameEvent> defaultEvents;

    public void FireDefault()
    {
        foreach (var e in this.defaultEvents)
        {
            EventManager.TriggerEvent(e);
        }
    }

    public void FireOther(GameEvent otherEvent)
    {
        EventManager.TriggerEvent(otherEvent);
    }
}
