using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests : GameTest
{
    private static string Text(string name) => Find<Text>(name).text;

    [Fact]
    public void Seats_cycle_under_their_rules_are_remembered_and_make_the_players()
    {
        Assert.Equal(4, StaticData.players.Count);
        Assert.Equal(new[] { "HUMAN", "BOT", "OFF", "OFF" }, new[] { "Player1", "Player2", "Player3", "Player4" }.Select(Text));
        Run("click TutorialDone", "click Player3");
        Assert.Equal("HUMAN", Text("Player3"));
        Run("click Player3");
        Assert.Equal("BOT", Text("Player3"));
        Run("click Player3");
        Assert.Equal("OFF", Text("Player3"));
        Run("click Player2"); // only two seats play: BOT skips OFF
        Assert.Equal("HUMAN", Text("Player2"));
        Run("click Player1", "click Player2"); // Player2 is the only human: it stays one
        Assert.Equal(new[] { "BOT", "HUMAN" }, new[] { "Player1", "Player2" }.Select(Text));

        Restart();
        Assert.Equal(new[] { "BOT", "HUMAN", "OFF" }, new[] { "Player1", "Player2", "Player3" }.Select(Text));
        Play();
        Assert.Equal(new[] { "BOT", "HUMAN" }, DungeonMaster.instance.Players.Select(p => p.Name));
        Assert.Equal(new[] { false, true }, DungeonMaster.instance.Players.Select(p => p.IsHuman));
    }
}
