/*
 * Chooses and stores the player colour for target practice. It loads the saved colour into
 * StaticData at start and cycles it on request. It shows the first station sprite for the current
 * colour and saves each change to PlayerPrefs.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class ChangeTargetPracticePlayerColour : MonoBehaviour {
    [SerializeField] [Required] private Image sprite;

    [SerializeField] [Required] [AssetList] private StationSpritesReference stationSprites;

    private const string SAVESTRING = "favouritecolour";

    void Start()
    {
        LoadData();
    }

    public void IncrementColour()
    {
        var nextColour = (int)StaticData.targetPracticePlayerColour + 1;
        // Values above 4 wrap by subtracting 4, so from 4 the next value, 5, becomes 1.
        StaticData.targetPracticePlayerColour = nextColour > 4 ? (SpaceStationColours)(nextColour - 4) : (SpaceStationColours)nextColour;

        this.sprite.sprite = this.stationSprites.stageSpritesByColour[StaticData.targetPracticePlayerColour][0];
        SaveData();
    }

    private void SaveData()
    {
        PlayerPrefs.SetInt(SAVESTRING, (int)StaticData.targetPracticePlayerColour);
        PlayerPrefs.Save();
    }

    private void LoadData()
    {
        // With no saved value, the colour defaults to enum value 1.
        StaticData.targetPracticePlayerColour = (SpaceStationColours)PlayerPrefs.GetInt(SAVESTRING, 1);

        this.sprite.sprite = this.stationSprites.stageSpritesByColour[StaticData.targetPracticePlayerColour][0];
    }
}
