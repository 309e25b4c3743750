/*
 * Moves this object to a random point on screen during hyperspace. StartHyperspace draws random
 * positions inside the bounds captured in Awake. It keeps the points with no collisionLayers
 * collider nearby and no clear line of sight to another living player's station. It then scores
 * those candidates against funCollisionLayers colliders and the other stations. The chosen point
 * is announced through DataEventManager before the move; with no candidates it falls back to the
 * first collision-free point, or else stays put.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//----------------------
//Get a random location away from all solarsystem entities and check that no other player spacestation can be seen from it (with raycast)
//----------------------
public class HyperspaceEngine : MonoBehaviour
{
    private float screenHeightFromCentre;
    private float screenWidthFromCentre;

    [SerializeField]
    private LayerMask collisionLayers;
    [SerializeField]
    private LayerMask funCollisionLayers;

    public Player Owner;

    private void Awake()
    {
        // The world position of the screen's top-right corner is used as the half-width and
        // half-height, and RandomPosition mirrors these around zero.
        Vector2 topRight =
            Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));

        screenHeightFromCentre = topRight.y;
        screenWidthFromCentre = topRight.x;
    }

    public void StartHyperspace()
    {
        Vector3 newPosition = transform.position;
        Collider2D[] colliderBuffer = new Collider2D[40];
        RaycastHit2D[] raycasterBuffer = new RaycastHit2D[40];
        // Stays at (10000, 10000) until a collision-free point is recorded, which is how the final
        // fallback check knows whether one was found.
        Vector2 firstNonCollisionFromCentre = new Vector2(10000, 10000);
        List<Vector2> points = new List<Vector2>();
        Dictionary<Vector2, float> positionScore = new Dictionary<Vector2, float>();

        int attempts = 200;
        int maxPointsNeeded = 5;
        // The loop stops after 200 draws, or once six candidates are stored, because the check
        // lets points.Count reach maxPointsNeeded + 1.
        while (attempts > 0 && points.Count <= maxPointsNeeded)
        {
            attempts--;
            newPosition = RandomPosition();
            Array.Clear(colliderBuffer, 0, colliderBuffer.Length);
            int collisionCount =
                Physics2D.OverlapCircleNonAlloc(newPosition, 0.75f, colliderBuffer, collisionLayers);
            
            // Any collisionLayers collider within 0.75 units rejects the point outright, but the
            // attempt is still used up.
            if (collisionCount > 0)
            {
                continue;
            }

            //if there is no starmap collision save the first point on the screen
            if (firstNonCollisionFromCentre == new Vector2(10000, 10000))
            {
                firstNonCollisionFromCentre = newPosition;
            }
            
            bool isBadPosition = false;
            foreach (Player player in DungeonMaster.instance.Players.Where((p) => p != Owner && p.IsAlive))
            {
                Vector3 directionToThisPlayerStation = player.HeldSpaceStation.transform.position - newPosition;

                Array.Clear(raycasterBuffer, 0, raycasterBuffer.Length);
                Physics2D.RaycastNonAlloc(newPosition, directionToThisPlayerStation, raycasterBuffer,
                    directionToThisPlayerStation.magnitude, collisionLayers);
                // Only the first buffered hit that does not belong to this engine decides the
                // outcome. The point is rejected if that hit is tagged SpaceStation, so any other
                // obstacle in front hides the station behind it.
                foreach (RaycastHit2D rayHit in raycasterBuffer.Where((r) => r.collider != null))
                {
                    HyperspaceEngine hyperspaceEngine = rayHit.collider.GetComponentInParent<HyperspaceEngine>();
                    if (hyperspaceEngine != null && hyperspaceEngine == this)
                    {
                        continue;
                    }

                    isBadPosition = rayHit.collider.tag == "SpaceStation";
                    break;
                }

                if (isBadPosition)
                {
                    break;
                }
            }

            if (isBadPosition)
            {
                continue;
            }

            points.Add(newPosition);
        }
        
        Debug.Log($"Hyperspace found {points.Count} candidates.");

        foreach (Vector2 point in points)
        {
            Array.Clear(colliderBuffer, 0, colliderBuffer.Length);
            int collisionCount =
                Physics2D.OverlapCircleNonAlloc(point, 5f, colliderBuffer, funCollisionLayers);
            if (collisionCount == 0)
            {
                positionScore.Add(point, 1000f);
                continue;
            }

            // A candidate's score is the distance to the nearest funCollisionLayers collider
            // within 5 units, minus a quarter of the distance to each other living station. For
            // example, a collider 2 away and stations 8 and 12 away give 2 - 2 - 3 = -3. A point
            // with nothing within 5 units scores 1000.
            IOrderedEnumerable<Collider2D> orderedByNearest =
                colliderBuffer.Where((r) => r != null).OrderBy((r) => Vector2.Distance(point, r.transform.position));
            
            positionScore.Add(point, 
                Vector2.Distance(point, orderedByNearest.First().transform.position));

            foreach (Player player in DungeonMaster.instance.Players.Where((p) => p.IsAlive && p != Owner))
            {
                positionScore[point] -= Vector2.Distance(point, player.HeldSpaceStation.transform.position) / 4f;
            }
        }

        Vector3 newPos = transform.position;
        if (positionScore.Count > 0)
        {
            Debug.Log($"Hyperspaced after {200 - attempts} attempts.");
            // The lowest score wins, which favours points close to a fun collider and far from
            // other stations.
            newPos = positionScore.OrderBy((kv) => kv.Value).First().Key;
        }
        else if (firstNonCollisionFromCentre != new Vector2(10000, 10000))
        {
            Debug.Log("Hyperspaced to backup first non collision position");
            newPos = firstNonCollisionFromCentre;
        }
        else
        {
            Debug.LogWarning($"Hyperspace failed after {200 - attempts} attempts.");
        }

        // The event is raised even when the position is unchanged.
        DataEventManager.TriggerEvent(DataGameEvent.HyperspaceAtPosition, new PlayEffect.EffectPosition(newPos));
        transform.position = newPos;
    }

    private Vector2 RandomPosition()
    {
        // Keeps one unit inside each edge: with a top-right corner of (8.9, 5), x falls in
        // -7.9..7.9 and y in -4..4.
        return new Vector2(UnityEngine.Random.Range(-screenWidthFromCentre + 1, screenWidthFromCentre - 1),
            UnityEngine.Random.Range(-screenHeightFromCentre + 1, screenHeightFromCentre - 1));
    }
}
