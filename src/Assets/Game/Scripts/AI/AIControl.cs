/*
 * Aims and fires for computer-controlled players. Each turn-start event checks whether the current
 * player is a living bot holding this component's station. If so, it either triggers a hyperspace
 * jump requested on an earlier turn or starts a coroutine that searches for a firing vector. The
 * search simulates shots with the station's cannon and scores each shot by how close its predicted
 * path comes to any other living player's station. It then refines around the best shot, adds a
 * random angular error and triggers the fire event.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;


public class AIControl : MonoBehaviour {

    [SerializeField] [Required] private SpaceStation spaceStation;
    [SerializeField] private bool canShoot = true;
    [SerializeField] private LayerMask solarEntityLayers;
    [SerializeField] [Required] [AssetList] [InlineEditor] private AiSetting aiSetting;

    private PhysicsStepper physicsStepper;

    /// <summary>
    /// Result of one simulated shot: the nearest opponent found, how close the path came to that
    /// opponent's station, and the firing vector that produced it.
    /// </summary>
    private class ClosestPlayer
    {
        public Player player;
        public float distance;
        public Vector2 firingVector;

        public ClosestPlayer(Player _player, float _distance, Vector2 _firingVector)
        {
            this.player = _player;
            this.distance = _distance;
            this.firingVector = _firingVector;
        }
    }

    private void OnEnable()
    {
        EventManager.StartListening(GameEvent.State_StartTurn, CheckForStart);
    }

    private void OnDisable()
    {
        EventManager.StopListening(GameEvent.State_StartTurn, CheckForStart);
    }

    /// <summary>
    /// Runs on every turn start, and every AIControl receives the same event, so all three checks
    /// are needed to make only the component whose station the current player holds act.
    /// </summary>
    private void CheckForStart()
    {
        if (DungeonMaster.instance.CurrentPlayer.IsHuman == false && DungeonMaster.instance.CurrentPlayer.IsAlive && DungeonMaster.instance.CurrentPlayer.HeldSpaceStation == this.spaceStation)
        {
            this.StartAI();
        }
    }

    private void StartAI()
    {
        //Log
        Debug.Log("ROBOT DETECTED!");

        // The flag is cleared before the hyperspace event fires, so the following turn falls
        // through to shooting instead of jumping again.
        if (DungeonMaster.instance.CurrentPlayer.AIWantsToHSpaceNextTurn)
        {
            // Start hyperspace
            DungeonMaster.instance.CurrentPlayer.AIWantsToHSpaceNextTurn = false;
            EventManager.TriggerEvent(GameEvent.HyperspaceStart);
        }
        else if (canShoot)
        {
            StartCoroutine(PredictClosestPath(runsPerFrame: 2));
        }
    }

    /// <summary>
    /// Runs runsPerFrame simulations and then yields a frame, which spreads the prediction cost
    /// over frames; the counter carries across both search rounds. The cannon's firing vector is
    /// left set to each probe in turn until the final vector is set just before firing.
    /// </summary>
    private IEnumerator PredictClosestPath(int runsPerFrame = 2, float randomRange = 3f, int spreadSpacing = 2)
    {
        List<ClosestPlayer> closestPlayers = new List<ClosestPlayer>();
        int runsSinceFrameStart = 0;

        var currentWeapon = DungeonMaster.instance.CurrentPlayer.HeldSpaceStation.GetComponentInChildren<ProjectileCannon>();

        // Search round 1

        Debug.Log("AI initial aim pass");
        var firstTicks = aiSetting.CurrentDifficulty.firstSearch_Ticks;
        var numProbes = aiSetting.CurrentDifficulty.firstSearch_Count;
        // Round one tries firstSearch_Count random directions, each simulated for
        // firstSearch_Ticks physics steps.
        List<Vector2> vectors = this.GetRandomDirections(number: numProbes, range: randomRange);
        foreach (var v in vectors)
        {
            currentWeapon.SetFiringVector(v);
            physicsStepper = currentWeapon.GetPhysicsStepper(numSteps: firstTicks);
            closestPlayers.Add(GetClosestPlayerOnPath(physicsStepper.GetAllPredictionPositions(), v));

            if (++runsSinceFrameStart >= runsPerFrame)
            {
                runsSinceFrameStart = 0;
                yield return null;
            }
        }

        // Search round 2

        var secondTicks = aiSetting.CurrentDifficulty.secondSearch_Ticks;
        var spreadRange = aiSetting.CurrentDifficulty.secondSearch_Range;
        // Round two fans out around the best vector from round one; round-one results stay in the
        // list, so the final pick is the best over both rounds.
        vectors = this.GetSpread(
            startingVector: closestPlayers.OrderBy(p => p.distance).First().firingVector,
            spread: spreadRange,
            spacing: spreadSpacing
        );
        foreach (var v in vectors)
        {
            currentWeapon.SetFiringVector(v);
            physicsStepper = currentWeapon.GetPhysicsStepper(numSteps: secondTicks);
            closestPlayers.Add(GetClosestPlayerOnPath(physicsStepper.GetAllPredictionPositions(), v));

            if (++runsSinceFrameStart >= runsPerFrame)
            {
                runsSinceFrameStart = 0;
                yield return null;
            }
        }

        // Make decision and fire

        Vector2 finalVector = closestPlayers.OrderBy(p => p.distance).First().firingVector;
        // Rotates the chosen vector about the z axis by a random angle within plus or minus
        // randomFiringRange degrees; a range of 5 can turn it anywhere from 5 degrees clockwise to
        // 5 degrees counterclockwise.
        var simulatedImperfection = aiSetting.CurrentDifficulty.randomFiringRange;
        finalVector = Quaternion.Euler(0, 0, Random.Range(-simulatedImperfection, simulatedImperfection)) * finalVector;
        currentWeapon.SetFiringVector(finalVector);
        EventManager.TriggerEvent(GameEvent.FireShot);
    }

    /// <summary>
    /// Scores a path by its single closest approach: each predicted position finds its nearest
    /// opponent, and the smallest of those distances wins. A path passing 0.4 units from one
    /// station and 2 units from another scores 0.4 for the first.
    /// </summary>
    private ClosestPlayer GetClosestPlayerOnPath(List<Vector3> positions, Vector2 firingVector)
    {
        return positions.Select(p => GetClosestPlayerInPosition(p, firingVector)).OrderBy(x => x.distance).First();
    }

    private ClosestPlayer GetClosestPlayerInPosition(Vector2 position, Vector2 firingVector)
    {
        // Opponents are every living player not holding this station, other bots included, and
        // distance is measured to each station's transform position.
        var aliveHumans = DungeonMaster.instance.Players.Where(p => p.IsAlive && p.HeldSpaceStation != this.spaceStation);
        return aliveHumans.Select(p => new ClosestPlayer(p, Vector2.Distance(position, p.HeldSpaceStation.transform.position), firingVector)).OrderBy(x => x.distance).First();
    }

    /// <summary>
    /// Picks a random point in a square of half-width range, keeps only its direction and gives it
    /// a length between 1.5 and 3, so both the aim and the shot strength vary.
    /// </summary>
    private List<Vector2> GetRandomDirections(int number, float range)
    {
        List<Vector2> vectors = new List<Vector2>(number);
        for (int i = 0; i < number; i++)
        {
            Vector2 v = new Vector2(Random.Range(-range, range), Random.Range(-range, range));
            v = Random.Range(1.5f, 3f) * v.normalized;
            vectors.Add(v);
        }

        return vectors;
    }

    /// <summary>
    /// Rotates startingVector by each angle from -spread to +spread degrees in steps of spacing.
    /// +spread is reached only when spacing divides 2*spread: spread 5 with spacing 3 gives -5, -2,
    /// 1 and 4.
    /// </summary>
    private List<Vector2> GetSpread(Vector2 startingVector, int spread, int spacing)
    {
        List<Vector2> vectors = new List<Vector2>();
        for (int i = -spread; i <= spread; i += spacing)
        {
            vectors.Add(Quaternion.Euler(z: i, x: 0, y: 0) * startingVector);
        }

        return vectors;
    }

    /// <summary>
    /// Draws each direction from this object's position at a quarter of its length, visible in the
    /// scene view for six seconds.
    /// </summary>
    private void DEBUG_DrawDirections(List<Vector2> directions)
    {
        foreach (var v in directions)
        {
            Debug.DrawRay(transform.position, v / 4, Color.white, 6f);
        }
    }

    /// <summary>
    /// Joins consecutive positions with line segments; a list with fewer than two positions draws
    /// nothing.
    /// </summary>
    private void DEBUG_DrawPath(List<Vector2> positions, Color colour)
    {
        for (int i = 1; i < positions.Count; i++)
        {
            Debug.DrawLine(positions[i - 1], positions[i], colour, 6f);
        }
    }
}
