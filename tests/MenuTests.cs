using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests {
    [Fact]
    public void GenerateMapLoadsANewWorld() {
        Game.World();
        Chunk chunk = WorldLoader.gameData.chunks[0, 0];
        Assert.Single(WorldLoader.gameData.chunks);
        Assert.NotEmpty(chunk.placedItems);
        Assert.False(Program.Active<Canvas>().Any(c => c.name == "LoadingScreen"));
        Assert.All(chunk.placedItems, p => Assert.True(p.gameObject && p.gameObject.transform.parent == chunk.gameObject.transform));
        Game.Run("wait 2");
        string log = Game.output.ToString();
        Assert.Contains("LOADING PREFABS done!", log);
        Assert.Contains("LOADING CHUNKS done!...", log);
        Assert.DoesNotContain("Exception", log);
    }
}
