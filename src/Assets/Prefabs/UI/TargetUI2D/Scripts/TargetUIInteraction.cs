/*
 * Lets a human player aim by dragging a marker around their space station; the marker's offset
 * from the station becomes the cannon's firing vector. Drags and incoming angle or power slider
 * events all pass through SetClampedVector and then SetFiringValueAndPredict, so the marker, the
 * weapon and its prediction stay in step. Drags also broadcast the resulting angle and power back
 * to the sliders. Each player's last firing vector and target position are kept in two
 * dictionaries, built at the first round start and rebuilt at hyperspace end; each turn start
 * restores the current player's stored vector. The marker is shown at turn start for human players
 * and hidden when a shot is fired or hyperspace starts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Sirenix.OdinInspector;

/// <summary>
/// The Target UI for aiming using a draggable object.
/// </summary>
public class TargetUIInteraction : MonoBehaviour,
        IDragHandler,
        IBeginDragHandler,
        IEndDragHandler
{
	#region Unity Hook Methods
	private void OnEnable()
	{
        // SetupPlayerTargetDict builds the dictionaries only on the first round start, because
        // isSetup guards it.
        EventManager.StartListening(GameEvent.State_StartRound, SetupPlayerTargetDict);
        EventManager.StartListening(GameEvent.State_StartTurn, ShowMe);
        EventManager.StartListening(GameEvent.State_StartTurn, SetupTurn);
		EventManager.StartListening(GameEvent.State_ShotFired, HideMe);
        EventManager.StartListening(GameEvent.State_HSpaceStart, HideMe);
		// After hyperspace every stored aim is dropped and rebuilt from the stations' current
		// positions.
		EventManager.StartListening(GameEvent.State_HSpaceEnd, ResetTargetDicts);
		DataEventManager.StartListening(
			DataGameEvent.FiringAngleChange,
            AcceptAngleChangeEvent);
        DataEventManager.StartListening(
            DataGameEvent.FiringPowerChange,
            AcceptPowerChangeEvent);
	}

    private void OnDisable()
    {
        // Each subscription made in OnEnable is removed here with the same handler, so a disabled
        // marker receives no state or slider events.
        EventManager.StopListening(GameEvent.State_StartRound, SetupPlayerTargetDict);
        EventManager.StopListening(GameEvent.State_StartTurn, ShowMe);
        EventManager.StopListening(GameEvent.State_StartTurn, SetupTurn);
        EventManager.StopListening(GameEvent.State_ShotFired, HideMe);
        EventManager.StopListening(GameEvent.State_HSpaceStart, HideMe);
		EventManager.StopListening(GameEvent.State_HSpaceEnd, ResetTargetDicts);
        DataEventManager.StopListening(
            DataGameEvent.FiringAngleChange,
            AcceptAngleChangeEvent);
        DataEventManager.StopListening(
            DataGameEvent.FiringPowerChange,
            AcceptPowerChangeEvent);
    }
    #endregion

    #region Drag Methods
    public void OnBeginDrag(PointerEventData e)
    {
        ResultStartDrag(e);
    }

    public void OnDrag(PointerEventData e)
    {
        ResultDuringDrag(e);
    }

    public void OnEndDrag(PointerEventData e)
    {
        ResultEndDrag(e);
    }

    private void ResultStartDrag(PointerEventData e)
    {
        // Prediction is requested for the whole drag and cleared again when the drag ends.
        DungeonMaster.instance.UserRequestingPrediction = true;
    }

    private void ResultDuringDrag(PointerEventData e)
    {
		// The pointer is turned into a world point, and its offset is taken from the station
		// position cached at turn start.
		Vector2 screenPositionToWorld = Camera.main.ScreenToWorldPoint(e.position);
		Vector2 targetUIPosition = screenPositionToWorld - currentPlayerStationPosition;

		// Clamping comes first, so the weapon, the prediction and the sliders all receive the
		// clamped vector and not the raw pointer offset.
		SetClampedVector(targetUIPosition);
		SetFiringValueAndPredict();
		SendUIAimingEvents(lastDraggedClampedVector);
    }

    private void ResultEndDrag(PointerEventData e)
    {
		// The target position is recorded only when the drag ends; slider changes record it
		// immediately instead.
		SetLastTargetedPosition();
        DungeonMaster.instance.UserRequestingPrediction = false;
    }
	#endregion

	#region Private Methods
	/// <summary>
	/// Keeps the direction and clamps the length into the min–max range. With min 1 and max 2,
	/// (3,4) of length 5 becomes (1.2,1.6), and (0.3,0.4) of length 0.5 becomes (0.6,0.8). A zero
	/// vector stays zero, because normalizing zero in Unity gives zero.
	/// </summary>
	private void SetClampedVector(Vector2 v)
	{
		float clampedMag = Mathf.Clamp(v.magnitude, minDistFromStation, maxDistFromStation);
		lastDraggedClampedVector = v.normalized * clampedMag;
        // Uses the station's live transform rather than the cached currentPlayerStationPosition.
        lastDraggedPosition = (Vector2)DungeonMaster.instance.CurrentPlayer.HeldSpaceStation.transform.position + lastDraggedClampedVector; 

		transform.position = lastDraggedPosition;
	}

    private void SetFiringValueAndPredict()
    {
        currentWeapon.SetFiringVector(lastDraggedClampedVector);
        currentWeapon.DoPredictionUI();
        // Stored per player, so SetupTurn can restore this aim on the player's next turn.
        lastFiringVector[DungeonMaster.instance.CurrentPlayer] = lastDraggedClampedVector;
	}

    private void SetLastTargetedPosition()
    {
        lastTargetedPositions[DungeonMaster.instance.CurrentPlayer] = lastDraggedPosition;
    }

	private void SetupPlayerTargetDict()
	{
        // Later round starts keep everyone's stored aims; only hyperspace end resets them.
        if (!isSetup)
        {
            ResetTargetDicts();
            isSetup = true;
        }
	}

	private void SetupTurn()
	{
        currentPlayerStationPosition = (Vector2)DungeonMaster.instance.CurrentPlayer.HeldSpaceStation.transform.position;
        currentWeapon = DungeonMaster.instance.CurrentPlayer.HeldSpaceStation.GetComponentInChildren<ProjectileCannon>();
		// The current player must have an entry, which exists only if they held a station when the
		// dictionaries were last reset.
		SetClampedVector(lastFiringVector[DungeonMaster.instance.CurrentPlayer]);
		SendUIAimingEvents(lastDraggedClampedVector);
        // The stored vectors are already within range, so this gives the same spot
        // SetClampedVector just set, measured from the cached station position.
        transform.position = currentPlayerStationPosition + lastFiringVector[DungeonMaster.instance.CurrentPlayer];
        // The weapon gets the restored vector, but no prediction is drawn until the player changes
        // the aim.
        currentWeapon.SetFiringVector(lastFiringVector[DungeonMaster.instance.CurrentPlayer]);
	}

    private void ShowMe()
    {
        // AI players never get a visible or clickable marker.
        if (DungeonMaster.instance.CurrentPlayer.IsHuman)
        {
            _collider2D.enabled = true;
            _spriteRenderer.enabled = true;
        }
    }

    private void HideMe()
    {
        _collider2D.enabled = false;
        _spriteRenderer.enabled = false;
    }

    private void ResetTargetDicts()
    {
		lastTargetedPositions.Clear();
        lastFiringVector.Clear();

		// Players without a station get no entry. The default aim points from the station toward
		// the world origin, at mid range. For example, a station at (4,3) with min 1 and max 2
		// gives (-1.2,-0.9) and a target of (2.8,2.1).
		foreach (Player p in DungeonMaster.instance.Players.Where(p => p.HeldSpaceStation != null))
		{
			Vector2 defaultVector = -p.HeldSpaceStation.transform.position.normalized * ((maxDistFromStation + minDistFromStation) / 2);
			lastTargetedPositions.Add(p, (Vector2)p.HeldSpaceStation.transform.position + defaultVector);
            lastFiringVector.Add(p, defaultVector);
            Debug.Log("Setup Target UI Dictionaries for " + p.Name);
		}
	}

	private void SendUIAimingEvents(Vector2 v)
	{
		// Gives degrees clockwise from straight up: a vector pointing right gives 90, and one
		// pointing left gives 270. AcceptAngleChangeEvent performs the inverse rotation.
		float angle = -Vector2.SignedAngle(Vector2.down, v) + 180;

        // Maps the length onto 0–1; with min 1 and max 2, a length of 1.5 gives 0.5. Clamped
        // vectors always stay within 0–1.
        float power = (v.magnitude - minDistFromStation) / (maxDistFromStation - minDistFromStation);

		// Broadcast to UI controls.
        DataEventManager.TriggerEvent(DataGameEvent.FiringAngleChange,
            new PELLERIX.UI.ValueSlider.ValueData(angle));
        DataEventManager.TriggerEvent(DataGameEvent.FiringPowerChange,
            new PELLERIX.UI.ValueSlider.ValueData(power));
	}

	private void AcceptAngleChangeEvent(object properties)
    {
        PELLERIX.UI.ValueSlider.ValueData data
            = (PELLERIX.UI.ValueSlider.ValueData)properties;
        float angle = data.value;
		// Rotates the up vector clockwise by the angle and keeps the current aim length, so only
		// the direction changes.
		Vector2 vector = Quaternion.Euler(0, 0, -angle) * Vector2.up * lastDraggedClampedVector.magnitude;
		SetClampedVector(vector);
        SetFiringValueAndPredict();
		// Unlike a drag, a slider change stores the target position straight away.
		SetLastTargetedPosition();
    }

    private void AcceptPowerChangeEvent(object properties)
    {
        PELLERIX.UI.ValueSlider.ValueData data 
            = (PELLERIX.UI.ValueSlider.ValueData)properties;
        float power = data.value;
		// Lerp clamps the power into 0–1; with min 1 and max 2, a power of 0.25 gives a length of
		// 1.25 in the current direction.
		Vector2 vector = lastDraggedClampedVector.normalized * Mathf.Lerp(minDistFromStation, maxDistFromStation, power);
        SetClampedVector(vector);
        SetFiringValueAndPredict();
		SetLastTargetedPosition();
    }
    #endregion

    #region Inspector Fields
    /// <summary>
    /// Keep max greater than min: the power calculation divides by their difference, and the clamp
    /// expects min ≤ max.
    /// </summary>
    [SerializeField]
    private float maxDistFromStation = 2.0f;

    [SerializeField]
    private float minDistFromStation = 1.0f;

    [SerializeField]
    [Required]
    private SpriteRenderer _spriteRenderer;

    [SerializeField]
    [Required]
    private Collider2D _collider2D;
    #endregion

    #region Private Fields
	private Vector2 currentPlayerStationPosition;
    /// <summary>
    /// lastDraggedClampedVector is the offset from the station, and lastDraggedPosition is that
    /// offset as a world position.
    /// </summary>
    private Vector2 lastDraggedClampedVector;
	private Vector2 lastDraggedPosition;
	private ProjectileCannon currentWeapon;
	private bool isSetup;

    private Dictionary<Player, Vector2> lastTargetedPositions
        = new Dictionary<Player, Vector2>();
    private Dictionary<Player, Vector2> lastFiringVector
        = new Dictionary<Player, Vector2>();
    #endregion
}
