/*
 * Keeps the AI difficulty levels and the chosen one, stored in PlayerPrefs by saveIndex rather
 * than by list position. Reading finds the level whose saveIndex matches the saved value, or
 * defaultSaveIndex when nothing is saved; a value that matches no level makes First throw.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AiSetting : ScriptableObject
{
    private const string SAVESTRING = "aiDifficulty";

    [System.Serializable]
    public class Difficulty
    {
        public int saveIndex;
        public int firstSearch_Ticks;
        public int firstSearch_Count;
        public int secondSearch_Ticks;
        public int secondSearch_Range;
        public float randomFiringRange;
    }

    [SerializeField] private int defaultSaveIndex = 1;

    //one level for each bar of the menu
    [SerializeField] private List<Difficulty> difficultyLevels = new List<Difficulty>
    {
        new Difficulty { saveIndex = 0, firstSearch_Ticks = 40, firstSearch_Count = 8, secondSearch_Ticks = 40, secondSearch_Range = 12, randomFiringRange = 10f },
        new Difficulty { saveIndex = 1, firstSearch_Ticks = 60, firstSearch_Count = 16, secondSearch_Ticks = 60, secondSearch_Range = 8, randomFiringRange = 5f },
        new Difficulty { saveIndex = 2, firstSearch_Ticks = 80, firstSearch_Count = 24, secondSearch_Ticks = 80, secondSearch_Range = 4, randomFiringRange = 1.5f }
    };

    public List<Difficulty> DifficultyLevels { get { return difficultyLevels; } }

    public Difficulty CurrentDifficulty
    {
        get
        {
            // With nothing saved this is 1, the middle level, the one with firstSearch_Count 16.
            int saveIndex = PlayerPrefs.GetInt(SAVESTRING, defaultSaveIndex);
            return difficultyLevels.First(d => d.saveIndex == saveIndex);
        }
        // Writes the index only; the PlayerPrefs file is not saved here.
        set { PlayerPrefs.SetInt(SAVESTRING, value.saveIndex); }
    }
}
