/*
 * Checks the host itself rather than game rules: that scenes load by index and run inside this
 * process, and that saved data lasts from one separate run of the program to the next. The second
 * test launches the game assembly twice through dotnet, writes commands to its standard input and
 * reads everything it prints.
 */
using System.Diagnostics;
using UnityEngine;
using Xunit;

public class HostTests : GameTest
{
    [Fact]
    public void Each_scene_builds_from_the_host_and_runs_a_second()
    {
        Run("wait 1");
        Find<AddPlayers>("Players").SetupPracticeMode();
        foreach (var scene in new[] { 2, 0, 1 })
        {
            Host.Load(scene);
            Run("wait 1");
            Assert.Equal(scene, Host.SceneIndex);
        }
        Assert.Equal(2, DungeonMaster.instance.Players.Count);
        // Two of the three loads reach a first turn, so the round start is counted exactly twice
        // in the log.
        Assert.Equal(2, Logged.Split("StartRound -> StartTurn").Length - 1);
    }

    [Fact]
    public void The_program_keeps_saved_data_from_one_run_to_the_next()
    {
        // The first run closes the tutorial and turns seat three to HUMAN; the second run only
        // shows, so what it prints can come only from saved data.
        Program("click TutorialDone\nclick Player3\n");
        var second = Program("show\n");
        Assert.Contains("Player3: HUMAN", second);
        Assert.DoesNotContain("TutorialDialog", second);
    }

    private static string Program(string input)
    {
        var start = new ProcessStartInfo("dotnet", "\"" + typeof(Game).Assembly.Location + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true };
        using (var process = Process.Start(start))
        {
            process.StandardInput.Write(input);
            // Closing standard input ends the command stream so the child can finish, and reading
            // all output before WaitForExit keeps a full output pipe from blocking both processes.
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }
}
