/*
 * These tests play a loaded world through the camera, pointer and keys: moving and zooming, build
 * mode, inspecting and deleting, woodcutters growing, and the water moving. Aim moves the camera
 * over a cell and puts the pointer at the middle of the screen, so clicks land on that cell;
 * FreeCell and Nearest pick empty cells by their distance to items already placed. Placed reads
 * the items of every chunk each time it is used, so it reflects additions and deletions made
 * during a test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

public class WorldTests {
    private static Build Build => Program.Active<Build>().Single();
    private static IEnumerable<Placeable> Placed => WorldLoader.gameData.chunks.Cast<Chunk>().SelectMany(c => c.placedItems);
    /// <summary>
    /// The template material's colour marks the aimed cell; the tests expect blue out of range, red
    /// on a taken cell and white where placing is allowed, each with alpha 100.
    /// </summary>
    private static Color32 Ghost => Build.templateMaterial.color;

    /// <summary>
    /// Puts the camera over the cell and the pointer at the middle of the screen, which aims at it.
    /// </summary>
    private static void Aim(NodeVector cell) {
        WorldLoader.static_cam.setPos(cell.ToVector3());
        // Twenty frames pass so the pointer's aim is read after the camera has moved.
        Game.Run("mouse 640 360", "wait 20");
    }

    /// <summary>
    /// A free cell that fits the rule, inside a flat square of land where something stands (eight
    /// cells a side), off its edges.
    /// </summary>
    private static NodeVector FreeCell(System.Func<NodeVector, bool> rule) =>
        Placed.SelectMany(p => Enumerable.Range(0, 49).Select(i => new NodeVector(p.pos.x / 8 * 8 + 1 + i % 7, p.pos.y / 8 * 8 + 1 + i / 7)))
            .First(c => !Placed.Any(p => p.pos == c) && rule(c));

    /// <summary>
    /// Enumerable.Min throws when no item of type T is placed, so callers need at least one.
    /// </summary>
    private static float Nearest<T>(NodeVector cell) => Placed.OfType<T>().Cast<Placeable>().Min(p => NodeVector.Distance(p.pos, cell));

    private static string Inspect(Placeable placed) {
        // Alpha1 is the mode in which a right click (button 1) opens the info panel, whose text is
        // returned.
        Game.Run("key Alpha1");
        Aim(placed.pos);
        Game.Run("down 1", "wait", "up 1", "wait");
        return Build.buildingInfo.GetComponentInChildren<TextMeshProUGUI>().text;
    }

    [Fact]
    public void TheCameraMovesAndZooms() {
        Game.World();
        Transform rig = WorldLoader.static_cam.transform, camera = Camera.main.transform;
        Vector3 start = rig.position;
        // Dragging the pointer 100 pixels left moves the rig 10 units along x; the checks round to
        // one decimal place.
        Game.Run("mouse 640 360", "down 0", "mouse 540 360", "wait 30", "up 0", "wait");
        Assert.Equal(10, rig.position.x - start.x, 1);
        Game.Run("scroll -1", "wait 60");
        Assert.True(WorldLoader.static_cam.getZoom() > 0);
        // The camera sits 40 units back at zoom 0 and 1600 at zoom 1; at zoom 0.5 that is 40 + 780
        // = 820.
        Assert.Equal(40 + WorldLoader.static_cam.getZoom() * 1560, -camera.localPosition.z, 1);
        Game.Run("scroll 1", "wait 60");
        Assert.Equal(0, WorldLoader.static_cam.getZoom());
        Assert.True(Placed.First().gameObject.activeSelf);

        // While the pause menu is open, dragging and scrolling change neither position nor zoom.
        Game.Run("key Escape", "wait", "down 0", "mouse 0 0", "wait 30", "up 0", "scroll -1", "wait");
        Assert.Equal(start.x + 10, rig.position.x, 1);
        Assert.Equal(0, WorldLoader.static_cam.getZoom());
        Game.Run("key Escape", "wait");

        WorldLoader.static_cam.setPos(new Vector3(2000, 0, 2000));
        Game.Run("wait 2");
        // Far from the map, chunk [0,0] is switched off; at 1000, 1000 the chunk is on but none of
        // its items are.
        Assert.False(WorldLoader.gameData.chunks[0, 0].gameObject.activeSelf);
        WorldLoader.static_cam.setPos(new Vector3(1000, 0, 1000));
        Game.Run("wait 2");
        Assert.True(WorldLoader.gameData.chunks[0, 0].gameObject.activeSelf);
        Assert.DoesNotContain(Placed, p => p.gameObject.activeSelf);
    }

    [Fact]
    public void BuildModeChoosesAimsAndPlaces() {
        Game.World(1, "slider HouseData Percentage 0.6");
        // Only a tree, which has no range, is near the first cell: the houses within 16 cells go.
        NodeVector outOfRange = FreeCell(c => Nearest<TreeData>(c) < 2);
        foreach (Chunk chunk in WorldLoader.gameData.chunks) chunk.placedItems.RemoveAll(p => p is HouseData && NodeVector.Distance(p.pos, outOfRange) < 16);
        Aim(outOfRange);
        Game.Run("key Alpha3", "wait 20");
        // Alpha3 makes exactly one PlaceHolder with one child for the chosen building.
        Assert.Single(Program.Active<MeshRenderer>(), r => r.name == "PlaceHolder" && r.transform.childCount == 1);
        Assert.Equal($"Grid: {outOfRange.x}, {outOfRange.y}", Build.mousePos.text);
        Assert.Equal(new Color32(0, 0, 255, 100), Ghost);
        int count = Placed.Count();
        // Clicking where the aim is blue places nothing.
        Game.Run("down 1", "wait", "up 1", "wait");
        Assert.Equal(count, Placed.Count());

        Aim(Placed.OfType<HouseData>().First().pos);
        Assert.Equal(new Color32(255, 0, 0, 100), Ghost);

        // The pattern keeps the nearest distance in d so it is computed once for both bounds.
        NodeVector inRange = FreeCell(c => Nearest<HouseData>(c) is float d && d >= 8 && d < 16);
        Aim(inRange);
        Assert.Equal(new Color32(255, 255, 255, 100), Ghost);
        Game.Run("down 1", "wait", "up 1", "wait");
        // The new woodcutter is added last to the list of the chunk holding its cell.
        Placeable woodcutter = WorldLoader.gameData.getChunk(inRange).placedItems.Last();
        Assert.True(woodcutter is WoodcutterData && woodcutter.pos == inRange && woodcutter.gameObject);

        Game.Run("key Alpha1", "wait");
        Assert.DoesNotContain(Program.Active<MeshRenderer>(), r => r.name == "PlaceHolder");
    }

    [Fact]
    public void InspectAndDelete() {
        Game.World(1, "slider HouseData Percentage 0.6");
        HouseData house = Placed.OfType<HouseData>().First();
        string text = Inspect(house);
        // The panel shows the type name in bold, then one line per value as name, equals sign,
        // value, a space and a newline.
        Assert.StartsWith("<b>HouseData</b>\n", text);
        Assert.Contains($"pos = {house.pos} \n", text);
        Assert.Contains("level = 0 \n", text);
        Game.Run("click Delete", "wait");
        Assert.DoesNotContain(house, Placed);
        // The deleted house's object is destroyed and the info panel is hidden.
        Assert.False(house.gameObject);
        Assert.False(Build.buildingInfo.gameObject.activeSelf);
    }

    [Fact]
    public void WoodcuttersWork() {
        Game.World(1, "slider HouseData Percentage 0.6");
        NodeVector cell = FreeCell(c => Nearest<HouseData>(c) < 16);
        Aim(cell);
        Game.Run("key Alpha3", "wait 20", "down 1", "wait", "up 1", "wait");
        WoodcutterData woodcutter = Placed.OfType<WoodcutterData>().Single();
        int level = woodcutter.level;
        Game.Run("wait 10");
        // Ten frames raise the level by ten, and the wood amount is expected to equal the level.
        Assert.Equal(level + 10, woodcutter.level);
        Assert.Equal(woodcutter.level, woodcutter.amount_wood);
        int Shown(string text) => int.Parse(Regex.Match(text, "amount_wood = (\\d+)").Groups[1].Value);
        int first = Shown(Inspect(woodcutter));
        // Frames pass between the two inspections, so the second shows more wood.
        Assert.True(Shown(Inspect(woodcutter)) > first);
    }

    [Fact]
    public void TheWaterMoves() {
        Game.World(2);
        GameObject water = Program.Active<WaterAnimation>().Single().gameObject;
        // The water sits 4 units under the centre of a two-chunk map.
        Assert.Equal(new Vector3(512, -4, 512).ToString(), water.transform.position.ToString());
        Material material = water.GetComponent<MeshRenderer>().material;
        Vector2 offset = material.mainTextureOffset;
        Game.Run("wait");
        Assert.True(material.mainTextureOffset.x > offset.x && material.mainTextureOffset.y > offset.y);
        // The texture repeats once per 4 units of the object's scale on each axis.
        Assert.Equal(water.transform.localScale.x / 4, material.mainTextureScale.x);
        Assert.Equal(water.transform.localScale.z / 4, material.mainTextureScale.y);
    }
}
