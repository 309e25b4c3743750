/*
 * At the end of a game, fills and shows one score row per non-target player, row i for player i in
 * the order DungeonMaster lists them; it listens only while enabled.
 */
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

public class UIScoreBoard : MonoBehaviour
{
    [SerializeField] [Required] private StationSpritesReference stationSprites;

    //one for each seat, in seat order
    [SerializeField] private UIScoreSetter[] scoreSetters;

    private void OnEnable()
    {
        EventManager.StartListening(GameEvent.State_EndGame, SetScores);
    }

    private void OnDisable()
    {
        EventManager.StopListening(GameEvent.State_EndGame, SetScores);
    }

    private void SetScores()
    {
        var players = DungeonMaster.instance.Players.Where(p => !p.IsTarget).ToList();
        for (int i = 0; i < players.Count; i++)
        {
            scoreSetters[i].gameObject.SetActive(true);
            // Each row gets the first stage sprite of its player's colour.
            scoreSetters[i].SetScore(players[i].Score, stationSprites.stageSpritesByColour[players[i].Colour][0], players[i].IsAlive);
        }
    }
}
