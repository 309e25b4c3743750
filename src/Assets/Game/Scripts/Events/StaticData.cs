/*
 * Static fields shared across scenes for the app's lifetime: the player list, a level generation
 * editor object, and the target practice colour, which starts as Red until a saved choice is
 * loaded.
 */
using System.Collections.Generic;

public static class StaticData {
    public static List<Player> players = new List<Player>();
    public static LevelGenerationEditor levelGenerationEditor = new LevelGenerationEditor();
    public static SpaceStationColours targetPracticePlayerColour = SpaceStationColours.Red;
}
