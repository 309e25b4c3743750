/*
 * Tracks a live shot: it joins DungeonMaster's active list and records trail points each physics
 * step. On a hit or after maxTimeAlive seconds, it leaves the list, raises ShotEnd and destroys
 * itself. A body marked by SetPredictionEndCallback instead reports a hit through the callback,
 * which ends a prediction run.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

public class Projectile : MonoBehaviour
{
    #region Required references
    // RECFERENCES
    [SerializeField][Required] private Rigidbody2D _rb2d;
    [SerializeField][Required] private TrailRenderer _effectsTrail;
    #endregion

    #region Inspector variables
    // SERIALIZED FIELDS
    [SerializeField] private bool storeTrailData = true;
    [SerializeField] private LayerMask playerLayerMask;
    [SerializeField] private float maxTimeAlive = 60f;
    #endregion

    #region Instance variables
    // INSTNACE VARIABLES
    private Action OnPredictionEnd;
    private bool isPredictionProjectile;
    private float timeFired;
    #endregion

#region Lifecycle functions

    private void Awake() 
    {
        if (DungeonMaster.instance.NotPredicting && !isPredictionProjectile)
        {
            DungeonMaster.instance.activeProjectiles.Add(this);
            timeFired = Time.time;
        }
    }

    private void FixedUpdate() 
    {
        if(DungeonMaster.instance.NotPredicting && !isPredictionProjectile && storeTrailData)
        {
            TrailKeeper.instance.AddTrailData(transform.position);

            // The timeout sits inside the storeTrailData check, so a projectile with trail storage
            // off is not timed out here.
            if(Time.time - timeFired > maxTimeAlive)
            {
                DungeonMaster.instance.activeProjectiles.Remove(this);

                EventManager.TriggerEvent(GameEvent.ShotEnd);
                Destroy(this.gameObject);   
            }
        }
    }
#endregion

#region Functions
    public void AddForce(Vector2 force)
    {
        _rb2d.AddForce(force, ForceMode2D.Impulse);
    }

    public void OnCollideWithObject(Collision2D collision)
    {
        if (DungeonMaster.instance.NotPredicting && !isPredictionProjectile)
        {
            // OR-ing in the hit layer's bit leaves the mask unchanged only if that bit is already
            // set: mask 8 and layer 3 give 8|8 = 8, a player hit, while layer 5 gives 40.
            if ((playerLayerMask | (1 << collision.gameObject.layer)) == playerLayerMask)
            {
                EventManager.TriggerEvent(GameEvent.ShotHitPlayer);
            }

            DungeonMaster.instance.activeProjectiles.Remove(this);

            EventManager.TriggerEvent(GameEvent.ShotEnd);

            if (collision.transform.tag != "Boundary")
                EventManager.TriggerEvent(GameEvent.CameraShake_Small);

            Destroy(this.gameObject);

        } else {

            // For a prediction body this is the PhysicsStepper handler, which stops its step loop.
            OnPredictionEnd();

        }
    }

    public void SetPredictionEndCallback(System.Action predictionEndCallback)
    {
        isPredictionProjectile = true;
        OnPredictionEnd = predictionEndCallback;
    }
#endregion
}
