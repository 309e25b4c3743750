/*
 * Logs a configured message, optionally prefixed with Time.time, the seconds since the game
 * started.
 */
using UnityEngine;

public class Debug_PostMessage : MonoBehaviour {
    [SerializeField] private string message;
    [SerializeField] private bool displayTimestamp;

    public void Post()
    {
        string output = displayTimestamp
            ? Time.time + ": " + message
            : message;
        Debug.Log(output);
    }
}
