/*
 * On Awake, scales this camera's orthographic size by the reference aspect divided by the screen
 * aspect, which keeps the visible world width at its reference value. Each flag enables the change
 * for one side of the reference ratio.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class NormaliseCameraWidth : MonoBehaviour {

    [Title("References")]
    private Camera c_camera;

    [Title("Settings")]
    [SerializeField]
    private float referenceWidth = 1920f;
    [SerializeField]
    private float referenceHeight = 1080f;
    [SerializeField]
    private bool adjustForThinner = true;
    [SerializeField]
    private bool adjustForFatter = true;
    private float referenceOrthSize;

    void Awake()
    {
        c_camera = GetComponent<Camera>();
        // The size in the scene is taken as the size at the reference aspect.
        referenceOrthSize = c_camera.orthographicSize;
        SetOrthSize();
    }

    private void SetOrthSize()
    {
        float normalAspectRatio = referenceWidth / referenceHeight;
        float currentAspectRatio = (float)Screen.width / Screen.height;

        // adjustForThinner governs screens wider than the reference and adjustForFatter governs
        // narrower ones, as the comparisons show.
        if ((adjustForThinner && currentAspectRatio > normalAspectRatio) ||
            (adjustForFatter && currentAspectRatio < normalAspectRatio))
        {
            // For example, a reference size of 5 at 16:9 on a 4:3 screen becomes 5 × 1.778 / 1.333
            // ≈ 6.67.
            c_camera.orthographicSize = referenceOrthSize * (normalAspectRatio / currentAspectRatio);
        }
    }
}
