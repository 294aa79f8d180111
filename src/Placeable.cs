/*
 * The base of every item stored in a chunk. Only pos is serialized; spawn rebuilds the scene
 * object and its hidden range field. getRange reads the subclass's range field by reflection, and
 * PlaceableUpdate is an endless coroutine that toggles visibility and calls each item's Update.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public abstract class Placeable
{
    //Saved
    public NodeVector pos;

    //Unsaved
    [System.NonSerialized]
    public GameObject gameObject;
    [System.NonSerialized]
    public GameObject rangeObj;

    public abstract void Update();

    public void spawn(Transform parent)
    {
        // With no prefab nothing is built and gameObject stays null, so getCollider returns null
        // and collision tests see no box.
        GameObject prefab = PrefabLoader.getPrefab(GetType());
        if (prefab)
        {
            gameObject = Object.Instantiate(prefab, pos.ToVector3(), prefab.transform.rotation);
            gameObject.transform.SetParent(parent);

            rangeObj = Object.Instantiate(PrefabLoader.getPrefab(4)); //4 is RangeField
            rangeObj.transform.SetParent(gameObject.transform);
            rangeObj.transform.localPosition = Vector3.zero;
            // A diameter in world units, as for the placement ghost.
            rangeObj.transform.localScale = (new Vector3(getRange(), .1f, getRange()) * NodeVector.gridSize) * 2;
            rangeObj.SetActive(false);
        }
    }

    public BoxCollider getCollider()
    {
        if (gameObject == null)
            return null;
        return gameObject.GetComponent<BoxCollider>();
    }

    public int getRange()
    {
        // Looks up a public field named range on the runtime type. Each subclass here declares it
        // as a static int, so GetValue ignores the instance. A type without such a field makes
        // GetField return null, and the call throws.
        return (int) GetType().GetField("range").GetValue(this);
    }

    public static IEnumerator PlaceableUpdate()
    {
        while (true)
        {
            foreach (var chunk in WorldLoader.gameData.chunks)
            {
                if (chunk != null)
                {
                    foreach (var placed in chunk.placedItems)
                    {
                        // An object is shown only within 100 cells of the camera and only while
                        // zoom is below 0.5; hidden items still get Update.
                        placed.gameObject.SetActive(NodeVector.Distance(placed.pos, NodeVector.ToGrid(WorldLoader.static_cam.transform.position)) < 100 && WorldLoader.static_cam.getZoom() < 0.5f);
                        placed.Update();
                    }
                }
            }

            // Makes one pass per fixed update, and only when started as a coroutine.
            yield return new WaitForFixedUpdate();
        }
    }
}
