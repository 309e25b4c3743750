/*
 * Holds one player's per-game state as a ScriptableObject asset, with most values shown read-only
 * in the Odin inspector. It passes firing and hyperspace requests to the SpaceStation the player
 * currently holds.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class Player : SerializedScriptableObject
{
    [ShowInInspector, ReadOnly]
    public string Name { get; set; }

    [ShowInInspector, ReadOnly]
    public int Number { get; set; }

    [ShowInInspector, ReadOnly]
    public int Score { get; set; }

    public SpaceStation HeldSpaceStation { get; set; }

    [ShowInInspector, ReadOnly]
    public SpaceStationColours Colour { get; set; }

    [ShowInInspector, ReadOnly]
    public bool IsInGame { get; set; }

    [ShowInInspector, ReadOnly]
    public bool IsAlive { get; set; }

    [ShowInInspector, ReadOnly]
    public bool IsHuman { get; set; }

    [ShowInInspector, ReadOnly]
    public bool IsTarget { get; set; }
    
    /// <summary>
    /// Written by SpaceStation.SetStage on each hit past stage 1: true on a 65 in 100 roll, and
    /// always true when IsTarget is set.
    /// </summary>
    [ShowInInspector, ReadOnly]
    public bool AIWantsToHSpaceNextTurn { get; set; }


    #region Functions

    public void FireShot()
    {
        HeldSpaceStation.GetComponentInChildren<ProjectileCannon>().FireProjectile();
    }

    public void Hyperspace()
    {
        if(HeldSpaceStation != null)
            HeldSpaceStation.StartHyperspace();
    }
    #endregion
}
