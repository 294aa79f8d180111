/*
 * A woodcutter with range 8 whose level and amount_wood each rise by one on every Update call,
 * that is, once per PlaceableUpdate pass.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WoodcutterData : Placeable
{
    public static int range = 8;

    [System.NonSerialized]
    public List<TreeData> inArea = new List<TreeData>();

    public int level;
    public int amount_wood;

    public override void Update()
    {
        level++;
        amount_wood++;

        Chunk myChunk = WorldLoader.gameData.getChunk(pos);
    }
}
