/*
 * A placeable tree whose range keeps its default of 0, so it never lets a building be placed near
 * it.
 */
using System;
using UnityEngine;

[Serializable]
public class TreeData : Placeable
{
    public static int range;

    public override void Update()
    {
    }
}
