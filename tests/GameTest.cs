using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the host as a new process would, with its own saved-data file, and reads what the game logs.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Kept so Dispose can hand the console back; until then everything the game writes goes into
    /// the log below.
    /// </summary>
    private readonly TextWriter console = Console.Out;
    /// <summary>
    /// A fresh file per test, so saved data never carries over from one test to another.
    /// </summary>
    private readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
    private readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        // The variable and the console are process-wide, which is why the assembly runs its tests
        // one at a time.
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        Console.SetOut(log);
        // A fixed seed makes the random level layout repeat from run to run.
        UnityEngine.Random.InitState(7);
        Game.Start();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefs);
    }

    protected string Logged => log.ToString();

    /// <summary>
    /// Commands run in the given order; null replies are dropped, so only real answers are joined.
    /// </summary>
    protected string Run(params string[] commands) => string.Join("\n", commands.Select(Game.Run).Where(r => r != null));

    // Quits, then starts again with the same saved data.
    protected void Restart()
    {
        Application.Quit();
        Game.Start();
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static Player Player(int index) => DungeonMaster.instance.Players[index];

    protected static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    protected static void Call(object target, string method, params object[] arguments) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, arguments);

    // How many events the event managers have the target listening to.
    protected static int Listeners(object target) =>
        new object[] { EventManager.instance, DataEventManager.instance }
            .SelectMany(m => ((System.Collections.IDictionary)Field<object>(m, "eventDictionary")).Values.Cast<Delegate>())
            .Count(d => d.GetInvocationList().Any(l => l.Target == target));

    // Runs frames until the game logs the text, for at most the given seconds.
    protected void WaitFor(string text, float seconds = 10)
    {
        // Only text logged after this point counts, so an earlier match never ends the wait.
        int from = log.GetStringBuilder().Length;
        // One frame stands for 0.02 seconds, so the default 10 seconds allows up to 500 frames.
        for (int i = 0; i < seconds / 0.02f && !Logged.Substring(from).Contains(text); i++)
            Host.Frame();
        Assert.Contains(text, Logged.Substring(from));
    }

    // Plays from Title; with `positions`, the level is cleared and the stations are put there, in seat order.
    protected void Play(string button = "Play", params Vector2[] positions)
    {
        Run("click " + button);
        WaitFor("StartRound -> StartTurn");
        if (positions.Length == 0) return;
        // Hiding the level leaves nothing between the placed stations.
        GameObject.Find("SolarEntities").SetActive(false);
        for (int i = 0; i < positions.Length; i++)
            Player(i).HeldSpaceStation.transform.position = positions[i];
    }

    /// <summary>
    /// The firing vector always has length 1.5, whatever the length of the given direction.
    /// </summary>
    protected static void Aim(Vector2 direction) =>
        DungeonMaster.instance.CurrentPlayer.HeldSpaceStation.GetComponentInChildren<ProjectileCannon>().SetFiringVector(direction.normalized * 1.5f);

    // The hot-seat turn: fire, wait for the end of the turn, go on.
    protected void Turn()
    {
        Run("click Fire");
        WaitFor("-> EndTurn");
        Run("click NextTurn");
    }
}
