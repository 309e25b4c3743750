/*
 * When something collides with this object, broadcasts each configured game event in list order,
 * but only while DungeonMaster reports NotPredicting.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayEventOnCollision : MonoBehaviour
{
    [SerializeField]
    private List<GameEvent> eventsToBroadcast = new List<GameEvent>();

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (DungeonMaster.instance.NotPredicting)
        {
            foreach (GameEvent ev in eventsToBroadcast)
            {
                EventManager.TriggerEvent(ev);
            }
        }
    }
}
