/*
 * When the Escape key is released, which Unity also reports for the Android back button, this
 * either quits the app or triggers a chosen game event, depending on the inspector setting.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class HandleAndroidBackButton : MonoBehaviour
{
    [SerializeField]
    private NavigationType navigationType;

    [SerializeField]
    [ShowIf("OdinShowIfNavigationLoadLevel", true)]
    private GameEvent levelEvent;

    void Update()
    {
        // GetKeyUp is true only on the single frame of release, so one press acts once.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            switch (navigationType)
            {
                case NavigationType.ExitApp:
                    Application.Quit();
                    break;

                case NavigationType.LoadLevel:
                    EventManager.TriggerEvent(levelEvent);
                    break;
            }
        }
    }

    private enum NavigationType
    {
        ExitApp,
        LoadLevel
    }

    /// <summary>
    /// Called by name through the ShowIf attribute, so levelEvent appears in the inspector only for
    /// LoadLevel.
    /// </summary>
    private bool OdinShowIfNavigationLoadLevel()
    {
        return navigationType == NavigationType.LoadLevel;
    }
}
