/*
 * When a collider enters this trigger, raises the Wormhole event and moves the collider's parent
 * to the linked wormhole, at the entry offset reflected through that wormhole's centre.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class Wormhole : MonoBehaviour {

    public Vector2 Position
    {
        get { return transform.position; }
		// The setter is empty, so assigning Position has no effect.
		private set { }
    }

    [ShowInInspector]
    [ReadOnly]
    public Wormhole linkedWormhole;

    private void OnTriggerEnter2D(Collider2D other)
    {
        EventManager.TriggerEvent(GameEvent.Wormhole);
        Vector2 distance = other.transform.position - transform.position;
        // The parent moves, not the collider itself. An entry offset of (0.2,0) places the parent
        // at the linked position minus (0.2,0), so the collider must have a parent.
        other.transform.parent.position = linkedWormhole.Position - distance;
    }
}
