/*
 * Runs the match on top of GameState. Start fires NewGame, NewRound and NewTurn, and the handlers
 * here react to the resulting State_ broadcasts to build the level, pick the in-game players, fire
 * shots, trigger hyperspace and rotate turns. A turn ends once no projectiles remain over two
 * checks a second apart; then the next eligible player is chosen, wrapping into a new round past
 * the last index. Per-turn flags are reset on State_PreWarmTurn, and gameEnded, set by the
 * end-game check after KillPlayer, stops further turn changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

public class DungeonMaster : SerializedMonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake; the last instance to awake holds it.
    /// </summary>
    public static DungeonMaster instance;

    [SerializeField]
    [ReadOnly]
    public List<Projectile> activeProjectiles = new List<Projectile>();

    [SerializeField]
    [Required]
    private LevelCreator _levelCreator;

    [SerializeField]
    [Required]
    private PlayerSetup _playerSetup;

    [SerializeField]
    [Required]
    private GameObject _spaceStationHolder;

    [SerializeField]
    [ReadOnly]
    [InlineEditor(InlineEditorModes.GUIOnly)]
    public List<Player> Players { get; private set; }


    [SerializeField]
    [ReadOnly]
    [InlineEditor(InlineEditorModes.GUIOnly)]
    public Player CurrentPlayer { get; private set; }


    [SerializeField]
    [ReadOnly]
    public int CurrentRound { get; private set; }
    
    [SerializeField] [ReadOnly]
    public bool NotPredicting { get; set; }
    
    [SerializeField] [ReadOnly]
    public bool UserRequestingPrediction { get; set; }

    [SerializeField]
    public bool isPracticeMode = false;
    
    /// <summary>
    /// Index into Players, which holds only in-game seats, not into StaticData.players.
    /// </summary>
    private int currentPlayerIndex;
    private GameState gameState;
    /// <summary>
    /// Stops OnCheckNewTurn from advancing twice in one turn; SetupTurn clears it.
    /// </summary>
    private bool hasCheckedNewTurnThisTurn;
    private bool hasHyperspacedInThisTurn;
    /// <summary>
    /// False only until the hyperspace done at setup, so that first move does not hide firing
    /// controls.
    /// </summary>
    private bool notFirstHSpace;
    private bool gameEnded;

    private void Awake()
    {
        instance = this;
        // GameState subscribes to NewGame in its constructor, so it must exist before Start fires
        // NewGame.
        gameState = new GameState();
        NotPredicting = false;
        UserRequestingPrediction = false;
        
        Players = new List<Player>();
        CurrentRound = 0;
    }

    private void OnEnable()
    {
        EventManager.StartListening(GameEvent.State_StartGame, SetupLevel);
        EventManager.StartListening(GameEvent.State_StartGame, SetupPlayers);
        EventManager.StartListening(GameEvent.CheckNewTurn, OnCheckNewTurn);
        EventManager.StartListening(GameEvent.State_StartRound, OnNewRound);
        EventManager.StartListening(GameEvent.FireShot, OnFireShot);
        EventManager.StartListening(GameEvent.State_HSpaceStart, OnHyperspace);
        EventManager.StartListening(GameEvent.State_ShotHit, CheckForTurnEnd);
        EventManager.StartListening(GameEvent.State_HSpaceEnd, CheckForTurnEnd);
        EventManager.StartListening(GameEvent.State_PreWarmTurn, ResetNotPredicting);
        EventManager.StartListening(GameEvent.State_PreWarmTurn, SetupTurn);
    }

    private void OnDisable()
    {
        EventManager.StopListening(GameEvent.State_StartGame, SetupLevel);
        EventManager.StopListening(GameEvent.State_StartGame, SetupPlayers);
        EventManager.StopListening(GameEvent.CheckNewTurn, OnCheckNewTurn);
        EventManager.StopListening(GameEvent.State_StartRound, OnNewRound);
        EventManager.StopListening(GameEvent.FireShot, OnFireShot);
        EventManager.StopListening(GameEvent.State_HSpaceStart, OnHyperspace);
        EventManager.StopListening(GameEvent.State_ShotHit, CheckForTurnEnd);
        EventManager.StopListening(GameEvent.State_HSpaceEnd, CheckForTurnEnd);
        EventManager.StopListening(GameEvent.State_PreWarmTurn, ResetNotPredicting);
        EventManager.StopListening(GameEvent.State_PreWarmTurn, SetupTurn);
    }

    private void Start()
    {
        // Trace: NewGame leads to State_StartGame, which builds the level and players; NewRound
        // leads to State_StartRound, setting the index to 0 and the round to 1; NewTurn raises
        // PreWarmTurn, resetting turn flags, then State_StartTurn.
        EventManager.TriggerEvent(GameEvent.NewGame);
        EventManager.TriggerEvent(GameEvent.NewRound);
        EventManager.TriggerEvent(GameEvent.NewTurn);
    }

    public void KillPlayer(Player player)
    {
        player.IsAlive = false;
        CheckForEndGame();
    }

    private void SetupPlayers()
    {
        Players = StaticData.players.Where(p => p.IsInGame).ToList();
        // Needs at least two in-game players. A target in the second slot marks practice mode, as
        // AddPlayers.SetupPracticeMode arranges.
        if (Players[1].IsTarget)
        {
            isPracticeMode = true;
        }
        CurrentPlayer = Players.First();
        currentPlayerIndex = Players.IndexOf(CurrentPlayer);
        _playerSetup.AddPlayersToGame(Players, _spaceStationHolder);
        // Places every player once at setup. GameState is still in StartGame and listens only for
        // NewRound, so the HyperspaceEnd this raises causes no phase change.
        OnHyperspace();
    }

    private void SetupLevel()
    {
        _levelCreator.CreateLevelLayout();
    }

    private void CheckForEndGame()
    {
        var humansAlive = Players.Count(p => p.IsAlive && p.IsHuman);
        var botsAlive = Players.Count(p => p.IsAlive && !p.IsHuman);
        // Example: one human and one bot; if the bot dies the counts are 1 and 0 and the game
        // ends; if the human dies, humansAlive is 0 and it ends. Targets count as bots. Two humans
        // with no bots keep playing.
        if (humansAlive <= 0 || humansAlive == 1 && botsAlive <= 0)
        {
            gameEnded = true;
            EventManager.TriggerEvent(GameEvent.EndGame);
        }
    }

    private Coroutine turnEndCheck;

    private void CheckForTurnEnd()
    {
        // Restarting instead of stacking keeps a single pending check, so both State_ShotHit and
        // State_HSpaceEnd can call this.
        if (turnEndCheck != null) StopCoroutine(turnEndCheck);
        turnEndCheck = StartCoroutine(CheckForTurnEndIn1Sec());
    }
    
    private bool isFirstCheckSuccess = true;

    private IEnumerator CheckForTurnEndIn1Sec()
    {
        yield return new WaitForSeconds(1f);
        if (activeProjectiles.Count == 0)
        {
            // An empty list must be seen twice: the first empty check only clears the flag and
            // schedules another a second later. For example, with the last shot gone at t, the
            // check at t+1 arms and the one at t+2 ends the turn.
            if (isFirstCheckSuccess)
            {
                CheckForTurnEnd();
                isFirstCheckSuccess = false;
            }
            else
            {
                isFirstCheckSuccess = true;
                EventManager.TriggerEvent(GameEvent.EndTurn);
                // With several humans and more than one player alive, the post-turn screen is
                // shown instead of moving straight to the next turn.
                if (Players.Count(x => x.IsHuman) > 1 && Players.Count(x => x.IsAlive) > 1)
                {
                    EventManager.TriggerEvent(GameEvent.UIShowPostTurnScreen);
                }
                else
                {
                    EventManager.TriggerEvent(GameEvent.CheckNewTurn);

                }
            }
        }
        else
        {
            CheckForTurnEnd();
        }
    }

    private void OnCheckNewTurn()
    {
        if (!gameEnded && !hasCheckedNewTurnThisTurn)
        {
            hasCheckedNewTurnThisTurn = true;
            currentPlayerIndex++;
            // Passing the end raises EndRound then NewRound; State_StartRound then also resets the
            // index to 0 and increments CurrentRound through OnNewRound.
            if (currentPlayerIndex >= Players.Count)
            {
                EventManager.TriggerEvent(GameEvent.EndRound);
                currentPlayerIndex = 0;
                EventManager.TriggerEvent(GameEvent.NewRound);
            }

            // Skips dead players, and targets unless they asked to hyperspace next turn, wrapping
            // into a new round each time the end is passed.
            while (!Players[currentPlayerIndex].IsAlive ||
                   Players[currentPlayerIndex].IsTarget && !Players[currentPlayerIndex].AIWantsToHSpaceNextTurn)
            {
                currentPlayerIndex++;
                if (currentPlayerIndex >= Players.Count)
                {
                    EventManager.TriggerEvent(GameEvent.EndRound);
                    currentPlayerIndex = 0;
                    EventManager.TriggerEvent(GameEvent.NewRound);
                }
            }

            CurrentPlayer = Players[currentPlayerIndex];
            EventManager.TriggerEvent(GameEvent.NewTurn);
        }
    }

    private void OnNewRound()
    {
        currentPlayerIndex = 0;
        CurrentRound++;
    }

    private void OnFireShot()
    {
        // Listens to the FireShot request, which is separate from the ShotFired event GameState
        // listens for.
        if (CurrentPlayer.IsHuman)
        {
            EventManager.TriggerEvent(GameEvent.UIHideFiringControls);
        }
        CurrentPlayer.FireShot();
    }

    private void OnHyperspace()
    {
        // Allowed once per turn. Clearing every AIWantsToHSpaceNextTurn flag means targets lose
        // their turns again until they ask anew; HyperspaceEnd then moves GameState to HSpaceEnd,
        // which starts a turn-end check.
        if (!hasHyperspacedInThisTurn)
        {
            if (CurrentPlayer.IsHuman && notFirstHSpace)
            {
                EventManager.TriggerEvent(GameEvent.UIHideFiringControls);
            }
            else if(!notFirstHSpace)
            {
                notFirstHSpace = true;
            }
            hasHyperspacedInThisTurn = true;
            foreach (var p in Players)
            {
                p.AIWantsToHSpaceNextTurn = false;
                p.Hyperspace();
            }
            
            EventManager.TriggerEvent(GameEvent.HyperspaceEnd);
        }
    }

    private void ResetNotPredicting()
    {
        NotPredicting = false;
    }

    private void SetupTurn()
    {
        // Runs on PreWarmTurn, before State_StartTurn, so each turn starts with both guards
        // cleared.
        hasCheckedNewTurnThisTurn = false;
        hasHyperspacedInThisTurn = false;
        if (CurrentPlayer.IsHuman)
        {
            EventManager.TriggerEvent(GameEvent.UIShowFiringControls);
        }
        
    }
}
