using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class StationSpritesReference : SerializedScriptableObject
{
    // The sprites of the three stages of a station, for each colour.
    public Dictionary<SpaceStationColours, Sprite[]> stageSpritesByColour = new Dictionary<SpaceStationColours, Sprite[]>();
}
