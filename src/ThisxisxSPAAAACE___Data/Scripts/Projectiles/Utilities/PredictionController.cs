/*
 * Turns a PhysicsStepper sent on PredictShotPath into a path for PredictionEmitter, for human
 * players only. It clears that path when a shot is fired or hyperspace starts.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class PredictionController : MonoBehaviour
{
    [SerializeField] [Required] private PredictionEmitter _emitter;

    private List<Vector3> cachePositions = new List<Vector3>();

    private void OnEnable()
    {
        //projectile dies
        EventManager.StartListening(GameEvent.State_ShotFired, ClearPath);

        //outside events
        EventManager.StartListening(GameEvent.State_HSpaceStart, ClearPath);

        //main event triggers
        DataEventManager.StartListening(DataGameEvent.PredictShotPath, OnPredictShotPath);
    }

    private void OnDisable() 
    {
        //projectile dies
        EventManager.StopListening(GameEvent.State_ShotFired, ClearPath);

        //outside events
        EventManager.StopListening(GameEvent.State_HSpaceStart, ClearPath);

        //main event triggers
        DataEventManager.StopListening(DataGameEvent.PredictShotPath, OnPredictShotPath);
    }

    #region private functions

    void ClearPath()
    {
        _emitter.ClearPath();
    }

    void OnPredictShotPath(object obj)
    {
        // The payload of this event must be a PhysicsStepper; the cast throws otherwise.
        PredictPath((PhysicsStepper) obj);
    }

    //start path rendering
    void PredictPath(PhysicsStepper stepper)
    {
        //dont sip if its an AI who is firing the shot
        if(DungeonMaster.instance.CurrentPlayer.IsHuman)
        {
            cachePositions.Clear();
            cachePositions.AddRange(stepper.GetAllPredictionPositions());

            // Drops the last recorded point, the step on which the run stopped.
            if(cachePositions.Count > 0)
                cachePositions.RemoveAt(cachePositions.Count - 1);

            //start position on start
            if(cachePositions.Count > 1)
            {
                Vector3 standardStartPosition = DungeonMaster.instance.CurrentPlayer.HeldSpaceStation.transform.position;

                // The first point is moved to halfway between the station centre and the second
                // point: station (0, 0) and second point (2, 0) give (1, 0).
                cachePositions[0] = standardStartPosition + (cachePositions[1] - standardStartPosition)/2;
            }

            // The emitter copies the list, so reusing cachePositions on the next prediction does
            // not change a pending draw.
            _emitter.UpdatePath(cachePositions);
        }
    }

    #endregion
}
