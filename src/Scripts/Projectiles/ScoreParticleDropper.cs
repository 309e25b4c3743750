/*
 * Raises a score event and broadcasts its own position as an effect position, either each time a
 * chosen GameEvent fires or when something with a given tag hits it. The drop type picks which
 * path is wired: OnEnable and OnDisable subscribe only in event mode, and OnCollisionEnter2D acts
 * only in collision mode.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class ScoreParticleDropper : MonoBehaviour
{
    #region enums
    private enum DropType
    {
        OnEvent,
        OnCollision
    }
    #endregion

    #region inspector variables
    [SerializeField] [DisableInPlayMode] [ShowIf("OdinIsOnEvent")] private GameEvent eventToDropParticleOn;
    [SerializeField] [DisableInPlayMode] private DataGameEvent eventToBroadcastParticleOn;
    [SerializeField] [DisableInPlayMode] private DropType dropType;
    [SerializeField] [DisableInPlayMode] [ShowIf("OdinIsOnCollision")] private string projectileTag;
    #endregion
    
    #region instance variables
    private SpaceStation thisSpaceStation;
    #endregion

    #region lifecycle functions

    /// <summary>
    /// GetComponentInParent also checks this object itself; when no SpaceStation is found on it or
    /// above it, the field stays null.
    /// </summary>
    void Start() => thisSpaceStation = GetComponentInParent<SpaceStation>();

    private void OnEnable() 
    {
        if(dropType == DropType.OnEvent)
            EventManager.StartListening(eventToDropParticleOn, EmitTimedParticle);
    }

    private void OnDisable() 
    {
        if(dropType == DropType.OnEvent)
            EventManager.StopListening(eventToDropParticleOn, EmitTimedParticle);
    }

    #endregion

    #region functions

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Collision drops are skipped during shot prediction, and when the station above this
        // dropper belongs to the player whose turn it is.
        if (dropType == DropType.OnCollision
         && DungeonMaster.instance.NotPredicting
         && DungeonMaster.instance.CurrentPlayer.HeldSpaceStation != thisSpaceStation
         && collision.collider.tag == projectileTag)
        {
            EmitCollisionParticle();
        }
    }

    private void EmitTimedParticle()
    {
        EventManager.TriggerEvent(GameEvent.ProjectileTimeScoreTimerTriggered);
        EmitParticle();
    }

    private void EmitCollisionParticle()
    {
        EventManager.TriggerEvent(GameEvent.StationHitScoreTriggered);
        EmitParticle();
    }

    [Button(ButtonSizes.Small)]
    private void EmitParticle()
    {
        PlayEffect.EffectPosition data = new PlayEffect.EffectPosition(transform.position);
        DataEventManager.TriggerEvent(eventToBroadcastParticleOn, data);
    }

    /// <summary>
    /// The ShowIf attributes above name these methods as strings, so renaming them breaks the
    /// inspector field toggles.
    /// </summary>
    private bool OdinIsOnEvent() => dropType == DropType.OnEvent;
    private bool OdinIsOnCollision() => dropType == DropType.OnCollision;

    #endregion
}
