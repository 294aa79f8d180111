/*
 * Loads the named prefabs from Resources, one per frame, into loadedPrefabs and then runs the
 * callback. getPrefab maps a data type to its prefab through a fixed index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class PrefabLoader {
    private static string[] filenames = new string[] { "building1", "tree", "stone", "woodcutter", "range" };

    /// <summary>
    /// These indices point into loadedPrefabs, so they match filenames only while every earlier
    /// resource loads. A missing resource is skipped and shifts the rest.
    /// </summary>
    private static Dictionary<Type, int> prefabMap = new Dictionary<Type, int>() {
        { typeof(HouseData), 0 },
        { typeof(TreeData), 1 },
        { typeof(StoneData), 2},
        { typeof(WoodcutterData), 3}
    };
    public static List<GameObject> loadedPrefabs = new List<GameObject>();

    public static IEnumerator Load(Action callback) {
        Debug.Log("LOADING PREFABS started...");
        foreach (string filename in filenames) {
            GameObject prefab = Resources.Load(filename) as GameObject;
            if (prefab) {
                loadedPrefabs.Add(prefab);
            }
            yield return null;
        }
        Debug.Log("LOADING PREFABS done!");
        callback();
    }

    public static GameObject getPrefab(Type type) {
        // A type with no entry gives null.
        if (!prefabMap.TryGetValue(type, out int index)) return null;

        return loadedPrefabs[index];
    }

    public static GameObject getPrefab(int index) {
        return loadedPrefabs[index];
    }
}
