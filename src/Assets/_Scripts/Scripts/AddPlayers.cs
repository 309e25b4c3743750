/*
 * Builds the shared StaticData.players list of four Player assets on Awake: one human, one bot and
 * two seats switched off. DungeonMaster later keeps only the IsInGame entries, so this setup gives
 * a two-player match. SetupPracticeMode rewrites the same four entries in place, so it needs Awake
 * to have filled the list first.
 */
using UnityEngine;

public class AddPlayers : MonoBehaviour
{
    private void Awake()
    {
        SetupArenaMode();
    }

    private void SetupArenaMode()
    {
        // Clearing first keeps the list at exactly four entries if this setup runs again.
        StaticData.players.Clear();
        
        var player1 = ScriptableObject.CreateInstance<Player>();
        player1.Colour = SpaceStationColours.Red;
        player1.Name = "Human";
        player1.Number = 1;
        player1.IsTarget = false;
        player1.IsInGame = true;
        player1.IsAlive = true;
        player1.IsHuman = true;
        StaticData.players.Add(player1);
        
        
        var player2 = ScriptableObject.CreateInstance<Player>();
        player2.Colour = SpaceStationColours.Blue;
        player2.Name = "Bot";
        player2.Number = 2;
        player2.IsTarget = false;
        player2.IsInGame = true;
        player2.IsAlive = true;
        player2.IsHuman = false;
        StaticData.players.Add(player2);
        
        // Seats 3 and 4 still get an entry, so the list always has four slots for
        // SetupPracticeMode and TogglePlayer to index.
        var player3 = ScriptableObject.CreateInstance<Player>();
        player3.Colour = SpaceStationColours.Green;
        player3.Name = "Off";
        player3.Number = 3;
        player3.IsTarget = false;
        // IsInGame false is what makes DungeonMaster.SetupPlayers leave this seat out of the
        // match.
        player3.IsInGame = false;
        player3.IsAlive = false;
        player3.IsHuman = false;
        StaticData.players.Add(player3);
        
        var player4 = ScriptableObject.CreateInstance<Player>();
        player4.Colour = SpaceStationColours.Orange;
        player4.Name = "Off";
        player4.Number = 4;
        player4.IsTarget = false;
        player4.IsInGame = false;
        player4.IsAlive = false;
        player4.IsHuman = false;
        StaticData.players.Add(player4);
 
    }
    /// <summary>
    /// Indexes entries 0 to 3 directly, so it needs the four entries SetupArenaMode adds. Entries 1
    /// to 3 keep the colours Arena setup gave them. Marking entry 1 as a target is what
    /// DungeonMaster.SetupPlayers checks to switch on practice mode.
    /// </summary>
    public void SetupPracticeMode()
    {
        StaticData.players[0].Name = "Human";
        StaticData.players[0].Colour = StaticData.targetPracticePlayerColour;
        StaticData.players[0].IsInGame = true;
        StaticData.players[0].IsTarget = false;
        StaticData.players[0].IsAlive = true;
        StaticData.players[0].IsHuman = true;
        StaticData.players[1].Name = "Target1";
        StaticData.players[1].IsInGame = true;
        StaticData.players[1].IsTarget = true;
        StaticData.players[1].IsAlive = true;
        StaticData.players[1].IsHuman = false;
        StaticData.players[2].Name = "Target2";
        StaticData.players[2].IsInGame = true;
        StaticData.players[2].IsTarget = true;
        StaticData.players[2].IsAlive = true;
        StaticData.players[2].IsHuman = false;
        StaticData.players[3].Name = "Target3";
        StaticData.players[3].IsInGame = true;
        StaticData.players[3].IsTarget = true;
        StaticData.players[3].IsAlive = true;
        StaticData.players[3].IsHuman = false;
    }

    /// <summary>
    /// Takes the 1-based Number, so 3 means index 2. Both flags are flipped separately, so a seat
    /// set up with them equal stays consistent: toggling 3 puts it in the game and alive.
    /// </summary>
    private void TogglePlayer(int player)
    {
        StaticData.players[player - 1].IsAlive = !StaticData.players[player - 1].IsAlive;
        StaticData.players[player - 1].IsInGame = !StaticData.players[player - 1].IsInGame;
    }

    /// <summary>
    /// Adds increment to the enum's integer value and wraps by subtracting 4 once, e.g. 3 + 2 = 5
    /// gives 1, while 4 + 0 stays 4.
    /// </summary>
    private SpaceStationColours WrappedIncrementedPlayerColour(SpaceStationColours start, int increment)
    {
        var newColourInt = (int) start + increment;
        return (SpaceStationColours) (newColourInt > 4 ? newColourInt - 4 : newColourInt);
    }
}
