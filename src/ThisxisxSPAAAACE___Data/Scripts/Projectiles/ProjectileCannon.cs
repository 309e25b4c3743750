/*
 * Aims and fires a station's shots. A raw aim vector is reshaped and stored, then used both for
 * the real launch and for a reused prediction body that PhysicsStepper simulates to draw the path.
 * Firing is limited to once per turn: the flag starts set and only State_StartTurn clears it.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class ProjectileCannon : MonoBehaviour
{
    [SerializeField] [Required] private GameObject _projectilePrefab;
    
    private Vector2 firingVector;
    private GameObject predictionProjectile;

    private PhysicsStepper physicsStepper;

    [SerializeField]   private float firingLocationOffset = .5f;
    [SerializeField]   private float power = 10;
    
    private bool firedThisTurn = true;
    private float powerAdjust = 1.5f;

    #region lifecycle functions
    private void OnEnable() {
        EventManager.StartListening(GameEvent.State_StartTurn, ResetFiredThisTurn);
    }

    private void OnDisable() {
        EventManager.StopListening(GameEvent.State_StartTurn, ResetFiredThisTurn);
    }
    #endregion
    #region functions
    private void ResetFiredThisTurn() {
        firedThisTurn = false;
    }

    public void SetFiringVector(Vector2 v)
    {
        // Stored already adjusted; PoweredFiringVector and FiringOrigin both read this value, so
        // the prediction and the fired shot use the same aim.
        firingVector = GetAdjustedFiringVector(v);
    }    

    public void DoPredictionUI()
    {
        // Sends a 40-step stepper on PredictShotPath; PredictionController runs the simulation for
        // human players.
        DataEventManager.TriggerEvent(DataGameEvent.PredictShotPath, GetPhysicsStepper(40));    
    }    

    public PhysicsStepper GetPhysicsStepper(int numSteps)
    {
        if(physicsStepper == null)
            physicsStepper = new PhysicsStepper(GetNewProjectileBody(true));

        physicsStepper.SetupConfig(PoweredFiringVector(), FiringOrigin(), numSteps);

        return physicsStepper;
    }

    public Rigidbody2D GetNewProjectileBody(bool isForPrediction)
    {
        return GetNewProjectile(isForPrediction).GetComponent<Rigidbody2D>();
    }

    public void FireProjectile()
    {
        // Set before the turn check, so even a refused shot leaves prediction switched off.
        DungeonMaster.instance.NotPredicting = true;

        if (!firedThisTurn)
        {
            firedThisTurn = true;
            GameObject newProjectile = GetNewProjectile();
            Projectile projectileScript = newProjectile.GetComponent<Projectile>();
            projectileScript.AddForce(PoweredFiringVector());

            EventManager.TriggerEvent(GameEvent.ShotFired);
        }
    }

    public Vector2 PoweredFiringVector()
    {
        return power * firingVector;
    }

    private Vector2 FiringOrigin()
    {    
        return (Vector2)transform.position + firingLocationOffset * firingVector.normalized;
    }

    private Vector2 GetAdjustedFiringVector(Vector2 v)
    {
        // Example: v = (2, 0) gives 1.5 * (1, 0) + (1, 0) = (2.5, 0), which PoweredFiringVector
        // scales by power 10 to (25, 0); a zero vector stays zero.
        return powerAdjust * v.normalized + v/2;
    }

    private GameObject GetNewProjectile(bool isForPrediction = false)
    {
        return isForPrediction ? SetupPredictionProjectile() : Instantiate(_projectilePrefab, FiringOrigin(), Quaternion.identity);
    }

    private GameObject SetupPredictionProjectile()
    {
        predictionProjectile = Instantiate(_projectilePrefab, FiringOrigin(), Quaternion.identity);

        predictionProjectile.name = "PREDICTION PROJECTILE - " + DungeonMaster.instance.CurrentPlayer.Number;
        // Removing the objects that carry the trail and the score dropper stops the prediction
        // body from drawing a trail or raising score events.
        Destroy(predictionProjectile.GetComponentInChildren<TrailRenderer>().gameObject);
        Destroy(predictionProjectile.GetComponentInChildren<ScoreParticleDropper>().gameObject);

        return predictionProjectile;
    }
#endregion
}
