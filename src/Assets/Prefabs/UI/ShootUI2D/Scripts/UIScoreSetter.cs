using UnityEngine;
using UnityEngine.UI;

public class UIScoreSetter : MonoBehaviour
{
    public void SetScore(int score, Sprite sprite, bool highlightPlayer)
    {
        text_score.text = score.ToString();
        playerImage.sprite = sprite;

        if (highlightPlayer)
        {
            backgroundImage.sprite = highlightSprite;
            backgroundImage.color = Color.white;
        }

        if (text_turns != null)
        {
            text_turns.text = DungeonMaster.instance.CurrentRound.ToString();
            text_avg.text = (score / DungeonMaster.instance.CurrentRound).ToString();
        }
    }

    [SerializeField]
    [Sirenix.OdinInspector.Required]
    private Text text_score;

    [SerializeField]
    [TooltipAttribute("Target mode only")]
    private Text text_turns;

    [SerializeField]
    [TooltipAttribute("Target mode only")]
    private Text text_avg;

    [SerializeField]
    [Sirenix.OdinInspector.Required]
    private Image playerImage;

    [SerializeField]
    [Sirenix.OdinInspector.Required]
    private Image backgroundImage;

    [SerializeField]
    private Sprite highlightSprite;
}
