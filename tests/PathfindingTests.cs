using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class PathfindingTests {
    private static readonly NodeVector start = new NodeVector(3, 3), goal = new NodeVector(39, 39);

    /// <summary>
    /// Opens scene 2 with the AI named, then runs it again from AIUI's start to its goal on the
    /// walls given, until it reports.
    /// </summary>
    private static void Race(string name, string report, params NodeVector[] walls) {
        Game.Open("ai", name);
        AIUI aiui = Program.Active<AIUI>().Single();
        // The search thread of the first run must be done before its fields are reset.
        string log() => Game.output.ToString();
        if (name == "SUPER_AI") Game.WaitFor(() => log().Contains("Start Thread") && log().IndexOf("End Thread", log().IndexOf("Start Thread")) > 0);
        AIUI.walls.Clear();
        AIUI.walls.AddRange(walls);
        Game.output.Clear();
        aiui.AIs.Single().Start(aiui, start, goal);
        Game.WaitFor(() => log().Contains("Stop AI "));
        Assert.Equal("Stop AI " + report, Regex.Match(log(), "Stop AI .*").Value.Trim());
    }

    [Theory]
    [InlineData("SUPER_AI", "SUPER 36", "SUPER 1")]
    [InlineData("JARIAI", "Quavanex 36", "Quavanex 1")]
    [InlineData("ANDREAI_v2", "Renmero 36", "Renmero 1")]
    [InlineData("ANDREAIv3", "ANDREA v3 36", "ANDREA v3 1591")]
    [InlineData("ANDREAI", "BABY version 37", null)]
    [InlineData("ANDREAIv4", "ANDREA v4 37", null)]
    public void EachAIReportsItsRun(string name, string openGrid, string walledIn) {
        Race(name, openGrid);
        if (walledIn != null) Race(name, walledIn, JARIAI.DIRECTIONS.Select(d => start + d).ToArray());
    }

    /// <summary>
    /// The walls, x and y in turn, close a dead end a step or two from the start: ANDREAI's beside a
    /// wall, ANDREAIv4's around its first cell, so only the cells by the start are left.
    /// </summary>
    [Theory]
    [InlineData("ANDREAI", "BABY version 39", new[] { 5, 5, 6, 5, 6, 4, 6, 3, 4, 5, 5, 3, 4, 3 })]
    [InlineData("ANDREAIv4", "ANDREA v4 40", new[] { 5, 5, 5, 4, 4, 5, 5, 3, 3, 5, 4, 3, 3, 4 })]
    public void DeadEndsAreBackedOutOf(string name, string report, int[] walls) {
        Race(name, report, Enumerable.Range(0, walls.Length / 2).Select(i => new NodeVector(walls[2 * i], walls[2 * i + 1])).ToArray());
    }

    [Fact]
    public void ANDREAIv4StartingAtTheGoalDoesNotThrow() {
        Game.Open("ai", "ANDREAIv4");
        AIUI aiui = Program.Active<AIUI>().Single();
        Game.output.Clear();
        aiui.AIs.Single().Start(aiui, goal, goal);
        Game.Run("wait 3");
        Assert.DoesNotContain("Exception", Game.output.ToString());
    }

    [Fact]
    public void EachRunIsLoggedOnceAllHaveReported() {
        Game.Open("ai", "SUPER_AI", "JARIAI", "ANDREAI_v2");
        string log = Path.Combine(UnityEngine.Application.dataPath, "ai_log.txt");
        Game.WaitFor(() => File.Exists(log));
        Assert.Equal(3, Regex.Matches(File.ReadAllLines(log).Single(), " \\| ").Count);

        Game.Run("key Space");
        Game.WaitFor(() => File.ReadAllLines(log).Length == 2);
        Assert.Equal(2, Regex.Matches(Game.output.ToString(), "Start Thread").Count);
    }
}
