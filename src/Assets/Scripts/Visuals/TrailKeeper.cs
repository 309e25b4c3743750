/*
 * Records and shows the paths that shots took, per player and per round. Game start gives each
 * player an empty list of round containers and a show flag. Each round start appends a container
 * for every living player, so a player's container for round r sits at index r - 1, and it
 * destroys the trails from three rounds back. AddTrailData appends positions to the current
 * player's container for the current round. A wormhole starts a new line segment in it, and turn
 * and shot events switch which single container is visible.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;

//Monitor each player - at the start of each round add an empty trail container for them
//Trailkeeper displays historic trails not future ones


public class TrailKeeper : SerializedMonoBehaviour {
    public static TrailKeeper instance;

    [SerializeField]
    [Required]
    private GameObject _trailsHolder;
    [SerializeField]
    [Required]
    private GameObject _LineRendererPrefab;

    [ShowInInspector] [ReadOnly]
    private Dictionary<Player, List<PlayerTrailsForRound>> playerTrailsByRound = new Dictionary<Player, List<PlayerTrailsForRound>>();
    /// <summary>
    /// Set by AddTrailData, so BreakTrailData splits whichever container last received a position.
    /// </summary>
    private PlayerTrailsForRound activeTrailData;
    /// <summary>
    /// Per-player flag that lets the next turn show last round's trail; hyperspace clears it for
    /// one turn.
    /// </summary>
    private Dictionary<Player, bool> showNextTurn = new Dictionary<Player, bool>();
    private int expireTrailsAfterXRounds = 3;


    private void Awake() {
        instance = this;
    }

    private void OnEnable() {
        EventManager.StartListening(GameEvent.Wormhole, BreakTrailData);

        EventManager.StartListening(GameEvent.State_StartGame, SetupForNewGame);
        EventManager.StartListening(GameEvent.State_StartRound, AddNewRoundTrailContainers);
        EventManager.StartListening(GameEvent.State_StartTurn, ShowCurrentPlayerTrailLastRound);
        EventManager.StartListening(GameEvent.State_ShotFired, ShowCurrentPlayerTrailThisRound);
        EventManager.StartListening(GameEvent.State_HSpaceEnd, OnHyperspace);
    }

    private void OnDisable() {
        EventManager.StopListening(GameEvent.Wormhole, BreakTrailData);

        EventManager.StopListening(GameEvent.State_StartGame, SetupForNewGame);
        EventManager.StopListening(GameEvent.State_StartRound, AddNewRoundTrailContainers);
        EventManager.StopListening(GameEvent.State_StartTurn, ShowCurrentPlayerTrailLastRound);
        EventManager.StopListening(GameEvent.State_ShotFired, ShowCurrentPlayerTrailThisRound);
        EventManager.StopListening(GameEvent.State_HSpaceEnd, OnHyperspace);
    }

    public void AddTrailData(Vector2 position) {
        // Needs a container for the current player in the current round, which
        // AddNewRoundTrailContainers adds only for players alive at round start.
        activeTrailData = playerTrailsByRound[DungeonMaster.instance.CurrentPlayer][DungeonMaster.instance.CurrentRound - 1];
        activeTrailData.AddData(position);
    }

    private void SetupForNewGame() {
        foreach (Player player in DungeonMaster.instance.Players) {
            playerTrailsByRound.Add(player, new List<PlayerTrailsForRound>());
            showNextTurn.Add(player, true);
        }
    }

    private void AddNewRoundTrailContainers() {
        foreach (Player player in playerTrailsByRound.Keys.Where(x => x.IsAlive)) {
            playerTrailsByRound[player].Add(new PlayerTrailsForRound(AddNewLineRenderer(player.Name)));
        }

        //clean up expired player trails
        if (DungeonMaster.instance.CurrentRound >= expireTrailsAfterXRounds) {
            foreach (Player player in DungeonMaster.instance.Players.Where(x => x.IsAlive)) {
                playerTrailsByRound[player][DungeonMaster.instance.CurrentRound - expireTrailsAfterXRounds].Destroy();
            }
        }
    }

    private void BreakTrailData() {
        // The split happens only when DungeonMaster is not predicting. The new renderer receives
        // later positions, so the line does not join the points on either side of the jump.
        if (DungeonMaster.instance.NotPredicting) {
            activeTrailData.BreakTrail(AddNewLineRenderer(DungeonMaster.instance.CurrentPlayer.Name));
        }
    }

    private LineRenderer AddNewLineRenderer(string playerName) {
        GameObject newLine = Instantiate(_LineRendererPrefab, Vector2.zero, Quaternion.identity, _trailsHolder.transform);
        newLine.name = $"TrailForPlayer{playerName}InRound{DungeonMaster.instance.CurrentRound}";
        return newLine.GetComponent<LineRenderer>();
    }

    private void HideAllLines() {
        foreach (Player player in playerTrailsByRound.Keys) {
            foreach (PlayerTrailsForRound rendererContainer in playerTrailsByRound[player]) {
                rendererContainer.SetRendererEnabled(false);
            }
        }
    }

    private void ShowTrailForPlayerInRoundOnly(Player player, int round) {
        HideAllLines();
        playerTrailsByRound[player][round - 1].SetRendererEnabled(true);
    }

    private void ShowCurrentPlayerTrailLastRound() {
        // Last round's trail is shown only to human players, from round 2 on, and not on the turn
        // after a hyperspace.
        if (DungeonMaster.instance.CurrentRound > 1 && showNextTurn[DungeonMaster.instance.CurrentPlayer] && DungeonMaster.instance.CurrentPlayer.IsHuman) {
            ShowTrailForPlayerInRoundOnly(DungeonMaster.instance.CurrentPlayer, DungeonMaster.instance.CurrentRound - 1);
        }
        else {
            HideAllLines();
            // Setting the flag back to true limits the hyperspace suppression to a single turn.
            showNextTurn[DungeonMaster.instance.CurrentPlayer] = true;
        }
    }

    private void ShowCurrentPlayerTrailThisRound() {
        ShowTrailForPlayerInRoundOnly(DungeonMaster.instance.CurrentPlayer, DungeonMaster.instance.CurrentRound);
    }

    private void OnHyperspace() {
        // Iterates over a copy, because assigning into showNextTurn while enumerating it can
        // invalidate the enumerator.
        Dictionary<Player, bool> newDictionary = new Dictionary<Player, bool>(showNextTurn);

        foreach (KeyValuePair<Player, bool> pair in newDictionary) {
            showNextTurn[pair.Key] = false;
        }
    }

    //----------------------------------
    //Trails Data for Round
    //----------------------------------
    private class PlayerTrailsForRound {
        private Player player;
        /// <summary>
        /// Always the index of the last segment, since BreakTrail appends a segment and increments
        /// this together.
        /// </summary>
        private int currentTrailIndex;
        private List<TrailDataAndRenderer> trailsData = new List<TrailDataAndRenderer>();

        public PlayerTrailsForRound(LineRenderer _lineRenderer) {
            AddNewTrail(_lineRenderer);
            currentTrailIndex = 0;
        }

        public void AddData(Vector2 position) {
            trailsData[currentTrailIndex].AddData(position); //always add to the last trail
        }

        public void BreakTrail(LineRenderer lineRenderer) {
            AddNewTrail(lineRenderer);
            currentTrailIndex++;
        }

        public void SetRendererEnabled(bool isEnabled) {
            foreach (var trail in trailsData) {
                trail.SetRendererEnabled(isEnabled);
            }
        }

        public void Destroy() {
            foreach (var trailData in trailsData) {
                trailData.Destroy();
            }
            // Clearing leaves an empty container in the round list, so later show or hide calls on
            // it do nothing.
            trailsData.Clear();
        }

        private void AddNewTrail(LineRenderer lineRenderer) {
            trailsData.Add(new TrailDataAndRenderer(lineRenderer));
        }
    }

    /// <summary>
    /// One continuous line segment: each AddData grows the LineRenderer by one point and writes the
    /// new position at currentIndex.
    /// </summary>
    private class TrailDataAndRenderer {
        private LineRenderer renderer;
        private int currentIndex;

        public TrailDataAndRenderer(LineRenderer _renderer) {
            renderer = _renderer;
        }

        public void AddData(Vector2 position) {
            renderer.positionCount++;
            renderer.SetPosition(currentIndex, position);
            currentIndex++;
        }

        public void SetRendererEnabled(bool isEnabled) {
            renderer.enabled = isEnabled;
        }

        public void Destroy() {
            // Removes the whole line GameObject that AddNewLineRenderer created.
            Object.Destroy(renderer.gameObject);
        }
    }
}
