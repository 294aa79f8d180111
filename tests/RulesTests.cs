/*
 * These tests check the game's rules without driving the menu: grid conversion, distance and
 * integer division on NodeVector, finding the chunk for a cell, footprint collision, and vector
 * and mesh conversion round trips.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests {
    [Fact]
    public void GridAndChunkArithmetic() {
        Assert.Equal(new NodeVector(2, 2), NodeVector.ToGrid(6, 10));
        // A cell turned into a world position and back must give the same cell.
        Assert.Equal(new NodeVector(2, 3), NodeVector.ToGrid(new NodeVector(2, 3).ToVector3()));
        // A 3-4-5 triangle: the distance is the straight line, 5, not the step count 7.
        Assert.Equal(5, NodeVector.Distance(new NodeVector(3, 4), new NodeVector(0, 0)));
        // Division truncates toward zero per axis: -1 / 4 is 0 and -4 / 4 is -1.
        Assert.Equal(new NodeVector(0, -1), new NodeVector(-1, -4) / 4);

        GameData data = new GameData { mapSize = 2 };
        // applySettings sizes the chunk array from mapSize, which the two assignments below need,
        // and sets cameraPos.
        data.applySettings();
        Assert.Equal(new float[] { 512, 0, 512 }, data.cameraPos);
        data.chunks[1, 0] = new Chunk();
        data.chunks[0, 1] = new Chunk();
        // The first index follows x and the second follows y; cells 0 to 127 fall in chunk 0 on an
        // axis and 128 onward in chunk 1, so x 200 picks index 1 and y 127 picks index 0.
        Assert.Same(data.chunks[1, 0], data.getChunk(new NodeVector(200, 127)));
        Assert.Same(data.chunks[0, 1], data.getChunk(new NodeVector(127, 128)));
        // 256 lies past the last chunk of a 2-chunk side; the lookup returns null there instead of
        // throwing.
        Assert.Null(data.getChunk(new NodeVector(256, 0)));
    }

    [Fact]
    public void FootprintsCollideWhenTheyOverlap() {
        BoxCollider Box(float x, float scale) {
            GameObject obj = new GameObject("box");
            obj.transform.position = new Vector3(x, 0, 40);
            obj.transform.localScale = Vector3.one * scale;
            return obj.AddComponent<BoxCollider>();
        }
        // Unit boxes 4 apart do not touch, but scaling the second by 8 makes it reach the first.
        Assert.False(NodeVector.collideWith(Box(40, 1), Box(44, 1)));
        Assert.True(NodeVector.collideWith(Box(40, 1), Box(44, 8)));
        Assert.True(NodeVector.collideWith(Box(40, 1), Box(40, 1)));
        // A null collider counts as no collision.
        Assert.False(NodeVector.collideWith(Box(40, 1), null));
        Assert.True(NodeVector.collideWith(new NodeVector(2, 2), new NodeVector(1, 1), new NodeVector(3, 3)));
        Assert.False(NodeVector.collideWith(new NodeVector(0, 0), new NodeVector(1, 1), new NodeVector(2, 2), new NodeVector(3, 3)));
        // As the cases are built, these two footprints cross like a plus sign with no corner of
        // one inside the other, and they still collide.
        Assert.True(NodeVector.collideWith(new NodeVector(0, 2), new NodeVector(4, 3), new NodeVector(2, 0), new NodeVector(3, 5)));
    }

    [Fact]
    public void VectorsAndMeshesSurviveTheRoundTrip() {
        Vector3[] verts = { new Vector3(1, 2, 3), new Vector3(-4, 5.5f, 6) };
        Vector2[] uvs = { new Vector2(0, 1), new Vector2(1, 0) };
        Assert.Equal(verts, VectorConverter.reverse_Vector3Array(VectorConverter.convert(verts)));
        Assert.Equal(uvs, VectorConverter.reverse_Vector2Array(VectorConverter.convert(uvs)));
        Assert.Equal(verts[1], VectorConverter.reverse_Vector3(VectorConverter.convert(verts[1])));
        Assert.Equal(uvs[0], VectorConverter.reverse_Vector2(VectorConverter.convert(uvs[0])));

        SMesh data = new SMesh();
        // The two zero vectors fill the fourth argument; the checks below cover only vertices,
        // triangles and uv.
        data.set(verts, new[] { 0, 1, 1 }, uvs, new Vector3[2]);
        Mesh mesh = data.ToMesh();
        Assert.Equal(verts, mesh.vertices);
        Assert.Equal(new[] { 0, 1, 1 }, mesh.triangles);
        Assert.Equal(uvs, mesh.uv);
    }
}
