/*
 * A placeable house whose static range of 8 lets other buildings be placed near it; its Update
 * does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class HouseData : Placeable
{
    public static int range = 8;

    public int level;

    public override void Update()
    {
    }
}
