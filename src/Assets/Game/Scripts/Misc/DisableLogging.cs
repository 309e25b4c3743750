/*
 * In Awake, turns off the global Unity logger when the flag is set, which silences all later
 * Debug.Log calls.
 */
using UnityEngine;

public class DisableLogging : MonoBehaviour {
    [SerializeField] private bool doDisableLogging = true;

    private void Awake()
    {
        Debug.unityLogger.logEnabled = !this.doDisableLogging;
    }
}
