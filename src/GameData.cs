/*
 * Holds the world settings and the chunk grid as one serializable object. The constructor fills in
 * defaults, and applySettings must run before getChunk, since only applySettings allocates chunks
 * and centres cameraPos.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameData
{
    public float[] cameraPos;
    public float cameraZoom;
    public Chunk[,] chunks;
    public int mapSize;
    public int chunkSize;
    public int unitSize;
    public List<NoiseData> mapNoises;

    public int density;
    public List<NoiseData> ratios;

    public GameData() //Default Values
    {
        mapSize = 8;
        chunkSize = 16;
        unitSize = 32;

        mapNoises = new List<NoiseData>();
        mapNoises.Add(new NoiseData(1, 64));
        mapNoises.Add(new NoiseData(1, 32));
        mapNoises.Add(new NoiseData(1, 8));

        density = 10;
        ratios = new List<NoiseData>();
        ratios.Add(new NoiseData(typeof(TreeData), 0.5f, 8));
        ratios.Add(new NoiseData(typeof(StoneData), 0.1f, 1));
        ratios.Add(new NoiseData(typeof(HouseData), 0, 10));
        ratios.Add(new NoiseData(typeof(WoodcutterData), 0, 10));
    }

    public void applySettings()
    {
        chunks = new Chunk[mapSize, mapSize];

        // Centre of the world in world units: 8 × 16 × 32 = 4096, so 2048 on x and z with the
        // defaults.
        cameraPos = new float[] { getWorldUnits() / 2, 0, getWorldUnits() / 2 };
    }

    public int getWorldSize()
    {
        return chunkSize * mapSize;
    }

    public int getWorldUnits()
    {
        return chunkSize * mapSize * unitSize;
    }

    public Chunk getChunk(NodeVector pos)
    {
        // Grid cells times gridSize give world units, which are divided by one chunk's width of
        // 512 units with the defaults. So cell (200,50) gives (800,200) / 512, which is chunk
        // (1,0). Chunks outside the map give null.
        NodeVector chunkPos = (pos * NodeVector.gridSize) / (chunkSize * unitSize);
        if (chunkPos.x < 0 || chunkPos.y < 0 || chunkPos.x >= mapSize || chunkPos.y >= mapSize)
            return null;
        return chunks[chunkPos.x, chunkPos.y];
    }
}
