/*
 * A lazily created global registry maps each DataGameEvent to a combined multicast delegate that
 * takes an object payload. Listeners are added and removed by combining and subtracting delegates,
 * and an entry is removed once its last listener goes. TriggerEvent calls every listener of an
 * event synchronously with the same data.
 */
using UnityEngine;
using System.Collections.Generic;

//this class is used to send out one time events to anything that is currently registered.
//to use: 
//RECEIVER: start listening on OnEnable with StartListening(GameEvent.XXXXX, XXXXXXXXXX); and STOP LISTENING on OnDisable
//EMITTER: call TriggerEvent(GameEvent.XXXXX)
public class DataEventManager
{
  private Dictionary<DataGameEvent, System.Action<object>> eventDictionary;

    private static DataEventManager eventManager;
    public static DataEventManager instance
    {
        get
        {
            if (eventManager == null)
            {
                eventManager = new DataEventManager();
            }

            // Runs on every access but only allocates the dictionary the first time.
            eventManager.Init();
            return eventManager;
        }
    }

    private void Init()
    {
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<DataGameEvent, System.Action<object>>();
        }
    }

    public static void StartListening(DataGameEvent eventType, System.Action<object> listener)
    {
        System.Action<object> thisEvent;
        if (instance.eventDictionary.TryGetValue(eventType, out thisEvent))
        {
            thisEvent += listener;
            instance.eventDictionary[eventType] = thisEvent;
        } else
        {
            // TryGetValue left thisEvent null, so this yields just the new listener.
            thisEvent += listener;
            instance.eventDictionary.Add(eventType, thisEvent);
        }
    }

    public static void StopListening(DataGameEvent eventType, System.Action<object> listener)
    {
        // If the manager was never created, nothing can be subscribed, so it returns without
        // creating one.
        if (eventManager == null) return;
        System.Action<object> thisEvent;
        if (instance.eventDictionary.TryGetValue(eventType, out thisEvent))
        {
            thisEvent -= listener;
            if (thisEvent != null)
            {
                instance.eventDictionary[eventType] = thisEvent;
            } else {
                // Dropping empty entries keeps TriggerEvent from invoking a null delegate.
                instance.eventDictionary.Remove(eventType);
            }
        }
    }

    public static void TriggerEvent(DataGameEvent eventType, object data)
    {
        System.Action<object> thisEvent;
        if (instance.eventDictionary.TryGetValue(eventType, out thisEvent))
        {
            // Listeners run in subscription order, and an exception from one stops the rest. A
            // listener added twice runs twice.
            thisEvent.Invoke(data);
        }
    }

    public static void CleanUpEvents()
    {
        // Iterates a copy because StopListening modifies the live dictionary.
        var tempDictionary = new Dictionary<DataGameEvent, System.Action<object>>(instance.eventDictionary);

        foreach(KeyValuePair<DataGameEvent, System.Action<object>> events in tempDictionary)
        {
            foreach (System.Action<object> action in events.Value.GetInvocationList())
            {
                StopListening(events.Key, action);
            }
        }
    }
}
