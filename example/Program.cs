// The host: plays Unity's part. It builds the scenes, loads Title, then runs typed commands from standard input until its end.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Runs commands one line at a time until standard input ends or a quit is requested, then quits
/// the application.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Keeps numbers and colours written into replies the same whatever the machine's locale
        // is.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Game.Start();
        string line;
        // QuitRequested is checked before reading, so a quit stops the loop without waiting for
        // another line.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string reply;
            try { reply = Game.Run(line); }
            catch (Exception e) { reply = "Error: " + e.Message; } // Unity logs an exception and goes on
            // Commands with nothing to report, such as wait, print nothing.
            if (!string.IsNullOrEmpty(reply))
                Console.WriteLine(reply);
        }
        Application.Quit();
    }
}

public static class Game
{
    // Starts as a new process would: nothing kept in memory, PlayerPrefs read again from their file; Title's first frame runs.
    public static void Start()
    {
        // The host, the static event tables and the player data are all cleared, so nothing from
        // an earlier run survives.
        Host.Reset();
        EventManager.CleanUpEvents();
        DataEventManager.CleanUpEvents();
        StaticData.players.Clear();
        StaticData.levelGenerationEditor = new LevelGenerationEditor();
        StaticData.targetPracticePlayerColour = SpaceStationColours.Red;
        Assets.Create();
        // Scenes are registered in order, so index 0, loaded below, is Title.
        Host.AddScene("Title", TitleScene.Build);
        Host.AddScene("Arena", ArenaScene.Build);
        Host.AddScene("TargetPractice", TargetPracticeScene.Build);
        Host.Load(0);
        Host.Frame();
    }

    // Runs one command; a click, drag or key takes a frame, as input does in Unity. Returns what the host has to say.
    public static string Run(string command)
    {
        // Runs of spaces are dropped; an empty line gives null here and falls through to the help
        // text.
        var words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            // A missing argument throws an IndexOutOfRangeException, which Main reports as an
            // error line.
            case "click": return Input(Click(words[1]));
            case "drag": return Input(Drag(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)));
            case "key":
                // The key name must match a KeyCode member exactly, because Enum.Parse is
                // case-sensitive here.
                Host.Press((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                return Input(null);
            case "wait":
                // Advances time without an input frame of its own.
                Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return null;
            case "show": return string.Join(Environment.NewLine, Screen());
            default: return "Commands: click NAME, drag X Y, key Escape, wait SECONDS, show";
        }
    }

    private static string Input(string reply)
    {
        Host.Frame();
        return reply;
    }

    /// <summary>
    /// An object inside a closed animator is refused first. A Button is clicked only if it is
    /// interactable, and a pointer click handler is used only on objects that have no Button, so a
    /// disabled Button is never clicked another way.
    /// </summary>
    private static string Click(string name)
    {
        var target = GameObject.Find(name);
        var button = target?.GetComponent<Button>();
        if (target != null && OffScreen(target))
            return $"{name} can't be clicked here.";
        if (button != null && button.IsInteractable())
            button.onClick();
        else if (button == null && target?.GetComponent<IPointerClickHandler>() != null)
            target.GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData());
        else
            return $"{name} can't be clicked here.";
        return null;
    }

    /// <summary>
    /// Begin, drag and end all get the same screen point, so one command makes a whole drag that
    /// ends at the screen position of world point (x, y).
    /// </summary>
    private static string Drag(float x, float y)
    {
        var target = GameObject.Find("Target");
        if (target == null || !target.GetComponent<Collider2D>().enabled)
            return "The target is not shown.";
        var e = new PointerEventData { position = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)) };
        target.GetComponent<IBeginDragHandler>().OnBeginDrag(e);
        target.GetComponent<IDragHandler>().OnDrag(e);
        target.GetComponent<IEndDragHandler>().OnEndDrag(e);
        return null;
    }

    // The stand-in's screen: a line for each active object that shows something.
    public static IEnumerable<string> Screen()
    {
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            var go = t.gameObject;
            var canvas = go.GetComponentInParent<Canvas>();
            // && binds tighter than ||, so an object is skipped when its canvas is disabled or
            // when it sits inside a closed animator.
            if (canvas != null && !canvas.enabled || OffScreen(go)) continue;
            var parts = new List<string>();
            var text = go.GetComponent<Text>();
            // White text is shown as the text alone; for any other colour, the colour is added
            // after the text.
            if (text != null && text.enabled) parts.Add(text.color.Equals(Color.white) ? text.text : $"{text.text} {text.color}");
            var image = go.GetComponent<Image>();
            if (image != null && image.enabled) parts.Add($"image {image.sprite?.name ?? "blank"} {image.color}");
            var sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.enabled && sprite.sprite != null && OnScreen(t.position)) parts.Add($"sprite {sprite.sprite.name} {sprite.color} at {(Vector2)t.position}");
            var line = go.GetComponent<LineRenderer>();
            if (line != null && line.enabled && line.positionCount > 0) parts.Add($"line of {line.positionCount} points");
            if (parts.Count > 0)
                yield return (sprite != null || line != null ? Path(t) : go.name) + ": " + string.Join(" | ", parts);
        }
    }

    private static bool OnScreen(Vector3 position)
    {
        var point = Camera.main.WorldToScreenPoint(position);
        // The bounds are inclusive, so a point exactly on the screen's edge counts as shown.
        return point.x >= 0 && point.x <= UnityEngine.Screen.width && point.y >= 0 && point.y <= UnityEngine.Screen.height;
    }

    // An animator in its Close state has moved what it holds off screen.
    private static bool OffScreen(GameObject go) => go.GetComponentInParent<Animator>()?.state == "Close";

    /// <summary>
    /// Recurses up to the root, giving for example "UI/Target".
    /// </summary>
    private static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}
