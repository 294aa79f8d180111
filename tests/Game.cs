using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the start does, with its own data folder and what it prints kept.
/// </summary>
public static class Game {
    public static Log output;

    /// <summary>
    /// What the game prints, written and read under one lock, as the searches print from their own threads.
    /// </summary>
    public sealed class Log : TextWriter {
        private readonly StringBuilder text = new StringBuilder();
        public override Encoding Encoding => Encoding.Unicode;
        public override void Write(char value) { lock (text) text.Append(value); }
        public override void Write(string value) { lock (text) text.Append(value); }
        public override string ToString() { lock (text) return text.ToString(); }
        public void Clear() { lock (text) text.Clear(); }
    }

    public static void Open(params string[] args) {
        Application.dataPath = Path.Combine(Path.GetTempPath(), "talvano-tests", Guid.NewGuid().ToString());
        MapSettings.gameData = new GameData();
        output = new Log();
        Console.SetOut(output);
        Console.SetError(Console.Out);
        Program.Open(args);
    }

    public static string Run(params string[] commands) => string.Concat(commands.Select(c => Program.Command(c)));

    /// <summary>
    /// Runs frames until the condition holds, failing after the given number.
    /// </summary>
    public static void WaitFor(Func<bool> condition, int frames = 3000) {
        for (int i = 0; !condition(); i++) {
            Assert.True(i < frames, "the game did not get there in time");
            Program.Command("wait");
            System.Threading.Thread.Sleep(1);
        }
    }

    /// <summary>
    /// A world of MapSize chunks a side, from the menu, loaded.
    /// </summary>
    public static void World(int mapSize = 1, params string[] settings) {
        Open();
        Run(settings.Prepend($"slider MapSize {mapSize}").Append("click Generate Map").ToArray());
        Loaded();
    }

    /// <summary>
    /// Runs frames until the world that a click asked for is loaded.
    /// </summary>
    public static void Loaded() {
        Run("wait 2");
        WaitFor(() => WorldLoader.WORLD_LOADED && Program.Active<Canvas>().All(c => c.name != "LoadingScreen"));
    }
}
