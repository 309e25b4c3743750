/*
 * Spins a UI element one full turn about Z over one second when clicked, ignoring clicks while a
 * spin is still playing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class UiSpin : MonoBehaviour, IPointerClickHandler
{
    private Tweener tweener;

    public void OnPointerClick(PointerEventData e)
    {
        if (tweener == null || !tweener.IsPlaying())
        {
            var rectTransform = GetComponent<RectTransform>();

            tweener = DOTween.To(() => rectTransform.rotation.eulerAngles.z, x =>
            {
                rectTransform.rotation = Quaternion.Euler(0f, 0f, x);
            }, 359.9f, 1f);
            
            tweener.OnComplete(() =>
            {
                // Resets to zero rotation so the next spin starts from 0 again.
                rectTransform.rotation = Quaternion.identity;
            })
            .Play();
        }
    }


}
