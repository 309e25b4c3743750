/*
 * Runs a player's station: it spawns the weapon child on Awake, shows one of three stage sprites,
 * and advances a stage on each collision outside prediction. SetupStation must run before any hit,
 * since SetStage reads Owner. Reaching stage 4 broadcasts the destruction, asks DungeonMaster to
 * kill the owner and destroys the object.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class SpaceStation : SerializedMonoBehaviour
{
    #region serialzied fields
    [SerializeField] [Required] private GameObject _weaponPrefab;
    [SerializeField] [Required] private StationSpritesReference _stationSpritesReference;
    [SerializeField] [Required] private RotateMe _rotateMe;
    [SerializeField] [Required] private HyperspaceEngine _hyperspaceEngine;
    
    private SpaceStationColours stationColour;
    [SerializeField] private GameObject[] stationStates = new GameObject[3];
    #endregion

    #region instance variables
    private int stage = 1;
    
    [SerializeField, ReadOnly] [InlineEditor(InlineEditorModes.GUIOnly)]
    public Player Owner { get; private set; }
    #endregion

    #region lifecycle functions
    void Awake()
    {
        Instantiate(_weaponPrefab, transform.position, Quaternion.identity, transform);      
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (DungeonMaster.instance.NotPredicting)
        {
            EventManager.TriggerEvent(GameEvent.CameraShake_Large);
            // A fresh station takes three hits, moving from stage 1 to 2, 3 and then 4, which
            // takes the destroy branch of SetStage.
            SetStage(stage + 1);
            _rotateMe.DoubleSpeed();
        }
    }
    #endregion

    #region functions

    public void SetupStation(Player owner, SpaceStationColours colour, int stage)
    {
        Owner = owner;
        _hyperspaceEngine.Owner = owner;
        // SetColour resets the stage to 1, so the SetStage call that follows is what leaves the
        // requested stage in place; a stage above 1 here also runs the hit branch.
        SetColour(colour);
        SetStage(stage);
    }

    public void SetPosition(Vector2 newPosition) => transform.position = newPosition;

    public void StartHyperspace() => _hyperspaceEngine.StartHyperspace();

    private void SetColour(SpaceStationColours colour)
    {
        stationStates[0].GetComponentInChildren<SpriteRenderer>().sprite = _stationSpritesReference.stageSpritesByColour[colour][0];
        stationStates[1].GetComponentInChildren<SpriteRenderer>().sprite = _stationSpritesReference.stageSpritesByColour[colour][1];
        stationStates[2].GetComponentInChildren<SpriteRenderer>().sprite = _stationSpritesReference.stageSpritesByColour[colour][2];
        SetStage(1);
    }

    private void SetStage(int stageNum)
    {
        stage = stageNum;

        if (stage <= 3)
        {
            // Exactly one of the three state objects stays active: the one whose 1-based index
            // matches the stage.
            for (int i = 1; i <= 3; i++)
            {
                stationStates[i - 1].SetActive(i == stageNum);
            }

            if (stage != 1)
            {
                // The int overload of Random.Range returns 0 to 99, so 65 of 100 rolls pass; a
                // target owner gets 0 and always passes.
                float chanceToHyperspace = Owner.IsTarget ? 0 : Random.Range(0, 100);

                Owner.AIWantsToHSpaceNextTurn = chanceToHyperspace < 65f;

                EventManager.TriggerEvent(GameEvent.Interaction_SpaceStationHit);
            }
        }
        else
        {
            DataEventManager.TriggerEvent(DataGameEvent.StationDestroyedAtPosition, new PlayEffect.EffectPosition(transform.position));
            EventManager.TriggerEvent(GameEvent.Interaction_SpaceStationDestroyed);
            DungeonMaster.instance.KillPlayer(Owner);
            Destroy(this.gameObject);
        }
    }
    #endregion
}
