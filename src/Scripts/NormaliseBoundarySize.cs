/*
 * On Awake, reshapes the edge collider on this object into a closed rectangle that matches the
 * camera's view plus padding. It does so only when the screen's aspect ratio differs from the
 * reference; otherwise the authored collider points stay.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class NormaliseBoundarySize : MonoBehaviour {

    [Title("References")]
    [SerializeField]
    [Required]
    private Camera c_camera;

    [Title("Settings")]
    [SerializeField]
    private float referenceWidth = 1920f;
    [SerializeField]
    private float referenceHeight = 1080f;
    [SerializeField]
    private float padding = 0.5f;
    private EdgeCollider2D c_edgeCollider2D;
    private float orthSize;

    void Awake()
    {
        c_edgeCollider2D = GetComponent<EdgeCollider2D>();
        // Reads the orthographic size at this moment, so if another script changes it in its own
        // Awake, the result depends on execution order.
        orthSize = c_camera.orthographicSize;
        SetBoundarySize();
    }

    private void SetBoundarySize()
    {
        float normalAspectRatio = referenceWidth / 
                                  referenceHeight;

        float currentAspectRatio = (float)Screen.width / 
                                   Screen.height;

        // This is an exact float comparison: only a screen matching the reference ratio exactly
        // keeps the authored points.
        if (currentAspectRatio != normalAspectRatio)
        {
            // The orthographic size is the half-height, so the half-width is size × aspect. For
            // example, size 5 at 4:3 with padding 0.5 gives a horizontal extent of about 7.17 and
            // a vertical extent of 5.5.
            float horz = orthSize * currentAspectRatio + padding;
            float vert = orthSize + padding;

            // The fifth point repeats the first so that the edge closes into a loop.
            Vector2[] boundaryPoints = new Vector2[]
            {
                new Vector2(-horz, -vert),
                new Vector2(-horz, +vert),
                new Vector2(+horz, +vert),
                new Vector2(+horz, -vert),
                new Vector2(-horz, -vert)
            };

            c_edgeCollider2D.points = boundaryPoints;
        }
    }
}
