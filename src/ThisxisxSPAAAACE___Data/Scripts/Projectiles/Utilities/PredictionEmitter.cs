/*
 * Draws a path on the LineRenderer at the end of the frame. When UpdatePath is called several
 * times in one frame, only the last list is drawn, and a ClearPath before then cancels the pending
 * draw.
 */
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class PredictionEmitter : MonoBehaviour
{
    [SerializeField] [Required] private LineRenderer _lineRenderer; 
    private bool updateQueued;
    private List<Vector3> cachePositions = new List<Vector3>();

    public void UpdatePath(List<Vector3> positions)
    {
        cachePositions.Clear();
        cachePositions.AddRange(positions);

        // The flag keeps a single pending coroutine; later calls only replace the copied positions
        // it will read.
        if (!updateQueued)
            StartCoroutine(RenderAtEndOfFrame());
    }

    public void ClearPath()
    {
        updateQueued = false; //dont render if we just got cleared

        _lineRenderer.positionCount = 0;
    }
    
    #region coroutines
    private IEnumerator RenderAtEndOfFrame()
    {
        updateQueued = true;

        yield return new WaitForEndOfFrame();

        //dont render if we just got cleared
        if (updateQueued)
        {
            _lineRenderer.positionCount = cachePositions.Count;
            _lineRenderer.SetPositions(cachePositions.ToArray());
            updateQueued = false;
        }
    }
    #endregion
}
