/*
 * These tests drive the main menu through Game's text commands: generating a world, changing map
 * settings with sliders, saving under a name, and reopening a save from the list. Each test starts
 * from Game.Open or Game.World, which points the data folder at a new temporary directory, so
 * saves written by one test never show up in another's list. The load test records the camera, a
 * hand-placed house and per-chunk item counts before saving, then compares them after the world is
 * rebuilt from the file.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class MenuTests {
    /// <summary>
    /// Takes the label of every active button except Generate Map, so the array holds only
    /// saved-game entries and is empty when nothing is saved.
    /// </summary>
    private static string[] SaveButtons() =>
        Program.Active<Button>().Select(b => b.GetComponentInChildren<TextMeshProUGUI>().text).Where(t => t != "Generate Map").ToArray();

    [Fact]
    public void GenerateMapLoadsANewWorld() {
        // The default map size is 1, so exactly one chunk is expected.
        Game.World();
        Chunk chunk = WorldLoader.gameData.chunks[0, 0];
        Assert.Single(WorldLoader.gameData.chunks);
        Assert.DoesNotContain(Program.Active<Canvas>(), c => c.name == "LoadingScreen");
        Assert.NotEmpty(chunk.placedItems);
        // Each placed item needs a live object whose parent is its own chunk's object.
        Assert.All(chunk.placedItems, p => Assert.True(p.gameObject && p.gameObject.transform.parent == chunk.gameObject.transform));
        // Two more frames pass before the log is searched for the loading messages and for any
        // exception text.
        Game.Run("wait 2");
        string log = Game.output.ToString();
        Assert.Contains("LOADING PREFABS done!", log);
        Assert.Contains("LOADING CHUNKS done!...", log);
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void MapSettingsChangeTheMap() {
        // World puts the MapSize slider first and Generate Map last, so the house slider is set in
        // between; a size of 2 gives 2 × 2 = 4 chunks.
        Game.World(2, "slider HouseData Percentage 0.6");
        Assert.Equal(4, WorldLoader.gameData.chunks.Length);
        Assert.Equal(new Vector3(512, 0, 512).ToString(), WorldLoader.static_cam.transform.position.ToString());
        // Only the third ratio follows the slider; the other three are expected at 0.5, 0.1 and 0.
        Assert.Equal(new[] { 0.5f, 0.1f, 0.6f, 0 }, WorldLoader.gameData.ratios.Select(r => r.percentage));
        Assert.Contains(WorldLoader.gameData.chunks.Cast<Chunk>().SelectMany(c => c.placedItems), p => p is HouseData && p.gameObject.name == "building1(Clone)");
        // A kind comes from the noise where the chunk lies, so chunks differ at the same square of
        // their own.
        GameData data = WorldLoader.gameData;
        // A position divided by square gives its square on the map, and the modulo by chunkSize
        // gives that square's place inside its chunk, so the same spot in different chunks lands
        // in one group.
        int square = data.unitSize / NodeVector.gridSize;
        var cells = data.chunks.Cast<Chunk>().SelectMany(c => c.placedItems).GroupBy(p => (p.pos.x / square % data.chunkSize, p.pos.y / square % data.chunkSize));
        Assert.Contains(cells, cell => cell.Select(p => p.GetType()).Distinct().Count() > 1);
    }

    [Fact]
    public void SaveTheWorldUnderAName() {
        Game.World();
        string saves = Path.Combine(Application.dataPath, "saves");
        // A name of only spaces must not save: the world stays open and no file named by the
        // spaces is written.
        Game.Run("key Escape", "wait", "type SaveName    ", "click Save", "wait");
        Assert.Single(Program.Active<WorldLoader>());
        Assert.False(File.Exists(Path.Combine(saves, "   .talvano")));
        // A second Escape closes the pause menu, so no input field is left active.
        Game.Run("key Escape", "wait");
        Assert.Empty(Program.Active<TMP_InputField>());
        Game.Run("key Escape", "wait", "type SaveName mymap", "click Save", "wait", "wait");
        Assert.Contains("GAME Saved!", Game.output.ToString());
        Assert.True(File.Exists(Path.Combine(saves, "mymap.talvano")));
        // The list holds only mymap, so the blank name left no entry.
        Assert.Equal(new[] { "mymap" }, SaveButtons());
    }

    [Fact]
    public void SavedGamesListLoadsASavedWorld() {
        Game.Open();
        Assert.Empty(SaveButtons());
        Game.Run("slider MapSize 2", "click Generate Map");
        Game.Loaded();
        Chunk chunk = WorldLoader.gameData.chunks[1, 1];
        // A house added by hand is something generation did not make, so finding it after the load
        // shows it came from the file.
        HouseData house = new HouseData { pos = new NodeVector(200, 200) };
        chunk.placedItems.Add(house);
        house.spawn(chunk.gameObject.transform);
        // Dragging the pointer moves the camera away from its start, so the saved camera position
        // is one worth checking.
        Game.Run("mouse 640 360", "down 0", "mouse 540 300", "wait 30", "up 0", "wait");
        Vector3 camera = WorldLoader.static_cam.transform.position;
        int[] placed = WorldLoader.gameData.chunks.Cast<Chunk>().Select(c => c.placedItems.Count).ToArray();
        Game.Run("key Escape", "wait", "type SaveName mymap", "click Save", "wait", "wait", "click Back");
        // Replacing the menu's data before the click means the map size checked below has to come
        // from the save.
        MapSettings.gameData = new GameData();
        Game.Run("click mymap");
        Game.Loaded();
        Assert.Equal(2, WorldLoader.gameData.mapSize);
        Assert.Equal(camera.ToString(), WorldLoader.static_cam.transform.position.ToString());
        Assert.Contains(WorldLoader.gameData.chunks[1, 1].placedItems, p => p is HouseData && p.pos == house.pos && p.gameObject);
        Assert.Equal(placed, WorldLoader.gameData.chunks.Cast<Chunk>().Select(c => c.placedItems.Count));
        Assert.All(WorldLoader.gameData.chunks.Cast<Chunk>().SelectMany(c => c.placedItems), p => Assert.True(p.gameObject));

        // Going back to the menu leaves one MapSettings active and exactly one file in the saves
        // folder.
        Game.Run("key Escape", "wait", "click Back", "wait", "wait");
        Assert.Single(Program.Active<MapSettings>());
        Assert.Single(Directory.GetFiles(Path.Combine(Application.dataPath, "saves")));

        // A file that holds another type than the game's is refused, not made.
        DataSave.save(new System.Collections.ArrayList(), "other.talvano");
        Assert.Null(DataSave.load("other.talvano"));
    }
}
