/*
 * Fills one row of the score display from a score, a player sprite and a highlight flag. Where the
 * target-mode text fields are assigned, it also shows the current round and the score per round.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class UIScoreSetter : MonoBehaviour
{
    public void SetScore(int score, Sprite sprite, bool highlightPlayer)
    {
        text_score.text = score.ToString();
        playerImage.sprite = sprite;

        // There is no else branch, so a call without highlighting leaves the background as it was,
        // including a highlight set by an earlier call.
        if (highlightPlayer)
        {
            backgroundImage.sprite = highlightSprite;
            backgroundImage.color = Color.white;
        }

        // Only text_turns is tested, so text_avg must be assigned whenever text_turns is.
        if (text_turns != null)
        {
            text_turns.text = DungeonMaster.instance.CurrentRound.ToString();
            // Integer division truncates: a score of 7 after round 2 shows "3".
            text_avg.text = (score / DungeonMaster.instance.CurrentRound).ToString();
        }
    }

    [SerializeField]
    [Required]
    private Text text_score;

    [SerializeField]
    [Tooltip("Target mode only")]
    private Text text_turns;

    [SerializeField]
    [Tooltip("Target mode only")]
    private Text text_avg;

    [SerializeField]
    [Required]
    private Image playerImage;

    [SerializeField]
    [Required]
    private Image backgroundImage;

    [SerializeField]
    private Sprite highlightSprite;
}
