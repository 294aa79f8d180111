/*
 * Registers every instance as it is built, so WorldLoader can call GameLoaded on each.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class MonoTalvano : MonoBehaviour {
    public static List<MonoTalvano> monos = new List<MonoTalvano>();

    public MonoTalvano() {
        monos.Add(this);
    }

    public abstract void GameLoaded();
}
