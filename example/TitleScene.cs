// The Title scene as Unity's scene file would hold it: the menu, its buttons and what each one is joined to.
using System.Collections.Generic;
using System.Linq;
using PELLERIX.SOD;
using PELLERIX.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays out the Title menu in code; each button's onClick is set to a method of the component added
/// to that button.
/// </summary>
public static class TitleScene
{
    public static void Build()
    {
        Assets.MainCamera().gameObject.AddComponent<CameraMover>();
        var addPlayers = new GameObject("Players").AddComponent<AddPlayers>();
        // Logging stays on, since doDisableLogging is set to false.
        new GameObject("MenuData", typeof(SaveLoadMenuData), typeof(SetTargetFramerate), typeof(DisableLogging)).GetComponent<DisableLogging>().Set("doDisableLogging", false);
        new GameObject("BackButton").AddComponent<HandleAndroidBackButton>();
        // Play leads to Arena, and Target practice leads to TargetPractice.
        Assets.LevelLoader(new Dictionary<GameEvent, string> { { GameEvent.LoadLevel, "Arena" }, { GameEvent.LoadPracticeLevel, "TargetPractice" } });
        Assets.Starfield();
        var music = Assets.Music();

        var menu = new GameObject("Menu", typeof(Canvas));
        var panel = Assets.Child(menu, "MainPanel");
        menu.AddComponent<ScreenManager>();
        panel.AddComponent<StaticPanel>();

        // Buttons Player1 to Player4 start as a player, an AI and two empty seats.
        for (int seat = 0; seat < 4; seat++)
        {
            var button = Assets.Button(panel, "Player" + (seat + 1), "", null);
            var setter = button.gameObject.AddComponent<UIPlayerSetter>().Set("textUI", button.GetComponent<Text>()).Set("imageUI", button.GetComponent<Image>())
                .Set("playerIndex", seat).Set("selection", seat == 0 ? "Player" : seat == 1 ? "AI" : "None");
            button.onClick = setter.ToggleSelection;
        }

        var bots = Assets.Button(panel, "Bots", "Bots", null);
        // Three bars, as many as the levels in AiSetting's default list.
        bots.onClick = bots.gameObject.AddComponent<UIBotBar>().Set("aiSetting", Assets.AiSetting).Set("bars", Bars(bots, "Bots", 3))
            .Set("onColour", Assets.On).Set("offColour", Assets.Off).OnClick;

        // Each name must match an EntityCategory member, or Enum.Parse throws while the scene is
        // being built.
        var options = new[] { "SmallerPlanets", "LargerPlanets", "Stars", "Anomalies" }.Select(name =>
        {
            var button = Assets.Button(panel, name, "", null);
            var option = button.gameObject.AddComponent<UILevelOptions>().Set("textUI", button.GetComponent<Text>())
                .Set("entityCategory", (LevelGenerationEditor.EntityCategory)System.Enum.Parse(typeof(LevelGenerationEditor.EntityCategory), name));
            button.onClick = option.ToggleSelection;
            return option;
        }).ToArray();
        // i ^ 1 pairs neighbours: 0 with 1 (SmallerPlanets and LargerPlanets) and 2 with 3 (Stars
        // and Anomalies); each option gets the other one as "other".
        for (int i = 0; i < options.Length; i++)
            options[i].Set("other", options[i ^ 1]);

        foreach (var sound in new[] { "Sfx", "Music" })
        {
            var button = Assets.Button(panel, sound, sound, null);
            // Sfx and Music each get four bars, Sfx1 to Sfx4 and Music1 to Music4, each set bound
            // to its own volume asset.
            button.onClick = button.gameObject.AddComponent<UISoundBar>().Set("bars", Bars(button, sound, 4))
                .Set("volumeLevel", sound == "Sfx" ? Assets.SfxVolume : Assets.MusicVolume).Set("onColour", Assets.On).Set("offColour", Assets.Off).OnClick;
        }

        var colour = Assets.Button(panel, "Colour", "Practice colour", null);
        colour.onClick = colour.gameObject.AddComponent<ChangeTargetPracticePlayerColour>()
            .Set("sprite", Assets.Child(colour.gameObject, "ColourStation").AddComponent<Image>()).Set("stationSprites", Assets.StationSprites).IncrementColour;

        var play = Assets.Button(panel, "Play", "Play", null);
        play.onClick = play.gameObject.AddComponent<FireEvent>().Set("defaultEvents", new List<GameEvent> { GameEvent.LoadLevel }).FireDefault;
        var practice = Assets.Button(panel, "Practice", "Target practice", null);
        var practiceEvent = practice.gameObject.AddComponent<FireEvent>().Set("defaultEvents", new List<GameEvent> { GameEvent.LoadPracticeLevel });
        // Practice mode is set up first, and only then is the load event fired.
        practice.onClick = () => { addPlayers.SetupPracticeMode(); practiceEvent.FireDefault(); };

        var website = Assets.Button(panel, "Website", "Website", null);
        website.onClick = website.gameObject.AddComponent<OpenURL>().Set("url", new StringReference("https://www.pellerix.com")).LoadUrl;
        // ClearPrefs is a text, not a Button, so Game.Click can reach it only through a pointer
        // click handler.
        Assets.Text(panel, "ClearPrefs", "Clear saved data").gameObject.AddComponent<Dev_ClearPrefs>();
        Assets.Child(panel, "Logo", typeof(RectTransform), typeof(Image), typeof(UiSpin));

        var highscores = Assets.Child(panel, "Highscores", typeof(ParticleSystem));
        // This keeper has a setter, so its Start shows the saved records and then clears their new
        // flags.
        highscores.AddComponent<HighscoreKeeper>().Set("highscoreSetter", highscores.AddComponent<HighscoreSetter>()
            .Set("text_score", Assets.Text(highscores, "HighScore", "")).Set("text_turns", Assets.Text(highscores, "HighTurns", ""))
            .Set("text_spt", Assets.Text(highscores, "HighScorePerTurn", "")).Set("highlightColour", new Color(1, 0.8f, 0))
            .Set("_particleSystem", highscores.GetComponent<ParticleSystem>()));

        var tutorialDialog = Assets.Dialog<SimpleDialog>(menu, "TutorialDialog");
        Assets.Text(tutorialDialog.gameObject, "TutorialText", "Drag the target to aim, then fire.");
        var tutorial = Assets.Child(menu, "Tutorial").AddComponent<Tutorial>().Set("dialog", tutorialDialog);
        // The dialog's button completes the tutorial.
        Assets.Button(tutorialDialog.gameObject, "TutorialDone", "Got it", tutorial.CompleteTutorial);

        var ratingDialog = Assets.Dialog<SimpleDialog>(menu, "RatingDialog");
        Assets.Text(ratingDialog.gameObject, "RatingText", "Enjoying the game? Please rate it.");
        var rating = Assets.Child(menu, "Rating").AddComponent<RatingPrompt>().Set("dialog", ratingDialog);
        Assets.Button(ratingDialog.gameObject, "RateOk", "Later", rating.ClickedButton);
        var rate = Assets.Button(ratingDialog.gameObject, "Rate", "Rate", null);
        var store = rate.gameObject.AddComponent<OpenURL>().Set("url", new StringReference("https://play.google.com/store/apps/details?id=com.pellerix.thisisspace"));
        // Rate opens the store page and then reports the click, just as Later does.
        rate.onClick = () => { store.LoadGooglePlay(); rating.ClickedButton(); };

        // The music fades on either way of leaving the title.
        Assets.Fader(music, GameEvent.LoadLevel, GameEvent.LoadPracticeLevel);
    }

    /// <summary>
    /// Makes count child images named name plus 1 to count, for example Bots1 to Bots3.
    /// </summary>
    private static Image[] Bars(Button button, string name, int count) =>
        Enumerable.Range(1, count).Select(i => Assets.Child(button.gameObject, name + i).AddComponent<Image>()).ToArray();
}
