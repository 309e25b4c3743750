using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Predicts a path by stepping the physics scene by hand with one reusable body parked off-screen
/// between runs.
/// </summary>
public class PhysicsStepper
{
    #region constants
    private const float stepTime = .02f;
    #endregion

    #region instance variables
    /// <summary>
    /// Parking point for the body between runs.
    /// </summary>
    private readonly Vector2 bodyStorage = new Vector2(1000, 1000);

    private Projectile bodyProjectile;
    private Vector2 force;
    private Vector2 origin;
    /// <summary>
    /// At most four attached colliders are read; empty slots are dropped below.
    /// </summary>
    private Collider2D[] bodyColliders = new Collider2D[4];
    private int numSteps;
    private int numberOfSteps;
    private bool noCollision = true;
    private List<Vector3> cachePositions = new List<Vector3>();
    #endregion

    #region getters
    public Rigidbody2D body;
    #endregion

    #region constructor
    public PhysicsStepper(Rigidbody2D _body)
    {
        body = _body;

        body.GetAttachedColliders(bodyColliders);

        bodyColliders = bodyColliders.Where(c => c != null).ToArray();

        bodyProjectile = body.GetComponent<Projectile>();
        bodyProjectile.SetPredictionEndCallback(OnPredictionEnd);

        // Parked right away so the new body starts out of play.
        StoreBody();
    }
    #endregion

    #region accessors

    /// <summary>Sets up the additional needed config for the simulation.</summary>
    /// <param name="_force">The initial force value of the object</param>
    /// <param name="_origin">The starting position for the object</param>
    /// <param name="_numSteps">The number of steps to simulate - may early dump if a collision happens first</param>
    public void SetupConfig(Vector2 _force, Vector2 _origin, int _numSteps)
    {
        force = _force;
        origin = _origin;
        numSteps = _numSteps;
    }

    /// <summary>Simulate from start to an impact point.</summary>
    /// <returns>A list of positions that match each timestep simulated.</returns>
    public List<Vector3> GetAllPredictionPositions()
    {
        cachePositions.Clear();
        noCollision = true;
        ReadyBody();

        // The check runs before each step, so the step in which the collision callback fires is
        // still recorded.
        for (int i = 0; i < numSteps; i++)
        {
            if (noCollision)
                cachePositions.Add(GetNextPosition());
            else
                break;
        }

        StoreBody();

        return cachePositions;
    }

    #endregion

    #region functions

    Vector3 GetNextPosition()
    {
        // Simulate advances every body in the scene, not just this one.
        Physics2D.Simulate(stepTime);
        return body.position;
    }

    /// <summary>Ready the body for new simulation.</summary>
    private void ReadyBody()
    {
        // Automatic stepping is off so only Simulate moves physics; StoreBody turns it back on.
        Physics2D.autoSimulation = false;
        
        body.transform.position = origin;
       
        // Velocity is cleared before the impulse so every run starts identically.
        body.velocity = Vector2.zero;
        body.isKinematic = false;

        foreach (Collider2D c in bodyColliders)
            c.enabled = true;
        
        // The impulse is applied only after the body is moved to the origin.
        bodyProjectile.AddForce(force);
    }

    /// <summary>Move the simulation body to the storage point out of sim area and ready it for next loop.</summary>
    private void StoreBody()
    {
        // Colliders off and kinematic while parked so the body touches nothing between runs.
        foreach (Collider2D c in bodyColliders)
            c.enabled = false;

        body.isKinematic = true;
        body.transform.position = bodyStorage;
        body.velocity = Vector2.zero;

        Physics2D.autoSimulation = true;
    }

    private void OnPredictionEnd() 
    {
        noCollision = false;
    }
    #endregion
}
