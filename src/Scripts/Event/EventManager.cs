/*
 * A global registry, created on first use, maps each GameEvent to a multicast delegate with no
 * arguments. StartListening combines listeners into the stored delegate, StopListening subtracts
 * them and drops the key once none remain, and TriggerEvent invokes whatever is stored for the
 * event. CleanUpEvents unsubscribes everything.
 */
using UnityEngine;
using System.Collections.Generic;
//this class is used to send out one time events to anything that is currently registered.
//to use: 
//RECEIVER: start listening on OnEnable with StartListening(GameEvent.XXXXX, XXXXXXXXXX); and STOP LISTENING on OnDisable
//EMITTER: call TriggerEvent(GameEvent.XXXXX)
public class EventManager
{
    /// <summary>
    /// Holds only keys with at least one listener, because StopListening removes emptied ones.
    /// </summary>
    private Dictionary<GameEvent, System.Action> eventDictionary;

    private static EventManager eventManager;
    public static EventManager instance
    {
        get
        {
            if (eventManager == null)
            {
                eventManager = new EventManager();
            }

            // Called on every access; allocates the dictionary only when it is still null.
            eventManager.Init();
            return eventManager;
        }
    }

    private void Init()
    {
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<GameEvent, System.Action>();
        }
    }

    public static void StartListening(GameEvent eventType, System.Action listener)
    {
        System.Action thisEvent;
        if (instance.eventDictionary.TryGetValue(eventType, out thisEvent))
        {
            thisEvent += listener;
            instance.eventDictionary[eventType] = thisEvent;
        }
        else
        {
            // No entry existed, so null plus the listener gives a delegate of just that listener.
            thisEvent += listener;
            instance.eventDictionary.Add(eventType, thisEvent);
        }
    }

    public static void StopListening(GameEvent eventType, System.Action listener)
    {
        // Nothing can be subscribed before the manager exists, so there is nothing to remove.
        if (eventManager == null) return;
        System.Action thisEvent;
        if (instance.eventDictionary.TryGetValue(eventType, out thisEvent))
        {
            thisEvent -= listener;
            if (thisEvent != null)
            {
                instance.eventDictionary[eventType] = thisEvent;
            }
            else
            {
                instance.eventDictionary.Remove(eventType);
            }
        }
    }

    public static void TriggerEvent(GameEvent eventType)
    {
        System.Action thisEvent;
        if (instance.eventDictionary.TryGetValue(eventType, out thisEvent))
        {
            // Runs synchronously; with no listeners registered the call does nothing.
            thisEvent.Invoke();
        }
    }

    public static void CleanUpEvents()
    {
        // Takes a snapshot, since each StopListening call edits eventDictionary during the loop.
        var tempDictionary = new Dictionary<GameEvent, System.Action>(instance.eventDictionary);

        foreach (KeyValuePair<GameEvent, System.Action> events in tempDictionary)
        {
            //events.Value = thisEvent
            foreach (System.Action action in events.Value.GetInvocationList())
            {
                //events.Key = eventType
                StopListening(events.Key, action);
            }
        }
    }
}
