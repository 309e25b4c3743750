/*
 * Button that cycles one player slot between human, bot and off. It writes the choice into the
 * shared StaticData player and remembers it in PlayerPrefs per player index. Start restores the
 * saved choice without rules, while clicks go through checks that may skip ahead by calling
 * ToggleSelection again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

[RequireComponent(typeof(Button))]
public class UIPlayerSetter : MonoBehaviour
{
   private enum Selection
    {
        Player,
        AI,
        None
    }

    /// <summary>
    /// Key prefix; the player index is appended, giving for example selectionPlayer2.
    /// </summary>
    private const string PLAYERSELECTION = "selectionPlayer";

    [SerializeField, Required] private Text textUI;
    [SerializeField, Required] private Image imageUI;

    [SerializeField, HideInPlayMode] private int playerIndex;
    [SerializeField, HideInPlayMode] private Selection selection;

    private void Start()
    {
        LoadPlayerData();
        // Checks are off here so a saved choice is applied as is, without redirecting.
        SetPlayerData(false);
    }

    #region BUILT_IN_METHODS
    public void ToggleSelection()
    {
        int selectionInt = ((int)selection) + 1;
        // The order is Player, AI, None, then back to Player.
        selection = (Selection)(selectionInt < 3 ? selectionInt : 0);
        SetPlayerData();
    }
    #endregion


    #region HELPER_METHODS
    private void LoadPlayerData()
    {
        if (PlayerPrefs.HasKey(PLAYERSELECTION + playerIndex))
        {
            selection = (Selection)PlayerPrefs.GetInt(PLAYERSELECTION + playerIndex);
        }
    }

    private void SetPlayerData(bool doMakeChecks = true)
    {
        Player player = StaticData.players[playerIndex];
        
        switch (selection)
        {
            case Selection.None:
                if (doMakeChecks)
                {
                    // Turning a slot off is refused when two or fewer players are alive or this is
                    // the last human. A refusal steps on to Player.
                    if (StaticData.players.Count(p => p.IsAlive) <= 2 || (player.IsHuman && StaticData.players.Count(p => p.IsHuman) <= 1))
                    {
                        ToggleSelection();
                        return;
                    }
                }
                
                player.Name = "OFF";
                player.IsInGame = false;
                player.IsAlive = false;
                player.IsHuman = false;

                imageUI.color = new Color(imageUI.color.r, imageUI.color.g, imageUI.color.b, 0.2f);

                break;
            case Selection.Player:
                player.Name = "HUMAN";
                player.IsInGame = true;
                player.IsAlive = true;
                player.IsHuman = true;

                imageUI.color = new Color(imageUI.color.r, imageUI.color.g, imageUI.color.b);
                break;
            
            case Selection.AI:
                if (doMakeChecks)
                {
                    // Counts humans while this slot still holds its previous state. If this was
                    // the only human, the step goes on to None, where the same rule sends it back
                    // to Player, so the last human slot cannot leave Player.
                    if (StaticData.players.Count(p => p.IsHuman) <= 1)
                    {
                        ToggleSelection();
                        return;
                    }
                }
                
                player.Name = "BOT";
                player.IsInGame = true;
                player.IsAlive = true;
                player.IsHuman = false;
                
                imageUI.color = new Color(imageUI.color.r, imageUI.color.g, imageUI.color.b);
                break;
        }

        textUI.text = player.Name;
        // Stored under the per-index key for LoadPlayerData to read on the next Start.
        PlayerPrefs.SetInt(PLAYERSELECTION + playerIndex, (int)selection);
    }
    #endregion
}
