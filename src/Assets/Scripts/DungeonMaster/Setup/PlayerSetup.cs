/*
 * For each player whose IsInGame flag is set, resets IsAlive and Score, spawns the target or
 * normal station prefab at (-6, -3) under the holder, names it after the player, and calls
 * SetupStation with the player, their colour and 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;

public class PlayerSetup : MonoBehaviour
{
    [SerializeField][Required]
    private GameObject spaceStationPrefab;
    [SerializeField][Required]
    private GameObject targetStationPrefab;

    public void AddPlayersToGame(List<Player> players, GameObject spaceStationHolder)
    {
        // Players not in the game keep their previous state and get no station.
        foreach (Player player in players.Where(x => x.IsInGame))
        {
            player.IsAlive = true;
            player.Score = 0;
            
            GameObject stationPrefab = player.IsTarget ? targetStationPrefab : spaceStationPrefab;
            player.HeldSpaceStation = Instantiate(
                stationPrefab,
                new Vector2(-6, -3),
                Quaternion.identity,
                spaceStationHolder.transform).GetComponent<SpaceStation>();
            player.HeldSpaceStation.gameObject.name = $"SpaceStationOf{player.Name}";
            player.HeldSpaceStation.SetupStation(player, player.Colour, 1);
        }
    }
}
