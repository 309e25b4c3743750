/*
 * Opens the configured address, either in an in-app browser with black bars and white text or
 * through Application.OpenURL. LoadUrlBrowser and LoadGooglePlay behave identically.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class OpenURL : MonoBehaviour
{
    [SerializeField]
    [Required]
    private PELLERIX.SOD.StringReference url;

    public void LoadUrl()
    {
        InAppBrowser.OpenURL(url, new InAppBrowser.DisplayOptions(){
            barBackgroundColor = "#000000",
            browserBackgroundColor = "#000000",
            textColor = "#FFFFFF"
        });
    }

    public void LoadUrlBrowser()
    {
        Application.OpenURL(url);
    }

    public void LoadGooglePlay()
    {
        Application.OpenURL(url);
    }
}
