/*
 * Clicking this object deletes every PlayerPrefs key, including the saved target practice colour,
 * and writes the change.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Dev_ClearPrefs : MonoBehaviour, IPointerClickHandler {
    public void OnPointerClick(PointerEventData e)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }
}
