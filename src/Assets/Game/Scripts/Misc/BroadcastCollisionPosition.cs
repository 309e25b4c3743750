/*
 * On each 2D collision, broadcasts the other object's position as a PlayEffect.EffectPosition data
 * event, but only when no shot prediction is running.
 */
using UnityEngine;

public class BroadcastCollisionPosition : MonoBehaviour {
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (DungeonMaster.instance.NotPredicting)
        {
            DataEventManager.TriggerEvent(DataGameEvent.CollisionAtPosition, new PlayEffect.EffectPosition(collision.transform.position));
        }
    }
}
