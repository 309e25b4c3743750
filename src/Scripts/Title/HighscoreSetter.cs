/*
 * Fills the three title-screen highscore labels, showing a dash for sentinel values, and tints the
 * ones flagged as new. When any label is flagged, it plays a particle burst 3.5 seconds later.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class HighscoreSetter : MonoBehaviour
{
    [SerializeField] [Required] private Text text_score;
    [SerializeField] [Required] private Text text_turns;
    [SerializeField] [Required] private Text text_spt;

    [SerializeField] private Color highlightColour;

    [SerializeField] private ParticleSystem _particleSystem;
    
    public void SetHighscores(int score, bool highlightScore, int turns, bool highlightTurns, int scorePerTurn, bool highlightScorePerTurn)
    {
        text_score.text = score <= HighscoreKeeper.NO_SCORE ? "-" : score.ToString();
        if (highlightScore) text_score.color = highlightColour;

        // Turns use the opposite test from scores: any value at or above NO_TURNS counts as empty.
        text_turns.text = turns >= HighscoreKeeper.NO_TURNS ? "-" : turns.ToString();
        if (highlightTurns) text_turns.color = highlightColour;
        
        text_spt.text = scorePerTurn <= HighscoreKeeper.NO_SCORE ? "-" : scorePerTurn.ToString();
        if (highlightScorePerTurn) text_spt.color = highlightColour;

        if(highlightScore || highlightTurns || highlightScorePerTurn)
            Invoke("PlayParticles", 3.5f);
    }

    private void PlayParticles()
    {
        _particleSystem.Play();
    }

}
