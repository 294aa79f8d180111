/*
 * Overrides the base class's game-loaded hook with an empty body.
 */
using UnityEngine;

public class BuildMenu : MonoTalvano
{
    public override void GameLoaded()
    {
    }
}
