/*
 * Places and removes buildings under the mouse on each frame while a world is loaded and no menu
 * is open. The number keys pick a Placeable template, and selectTemplate turns it into a ghost
 * object painted with templateMaterial. Update then tracks the ground point on the grid and
 * gathers the chunk under it plus its neighbours. With no template it shows info for the nearest
 * placed item; with a template it tints the ghost by the placement rules and places a fresh
 * instance on right click. The fields selected, templatePlacer and pos carry this state between
 * frames and between the two methods.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;

public class Build : MonoBehaviour
{
    public WorldLoader worldLoader;
    public TextMeshProUGUI mousePos;
    public Canvas buildingInfo;

    public Material templateMaterial;
    /// <summary>
    /// The template picked by the number keys; null means pick-up mode instead of build mode.
    /// </summary>
    private Placeable selected;
    private GameObject templatePlacer;
    /// <summary>
    /// Grid cell under the mouse from the latest ground hit; selectTemplate also reads it to
    /// position the ghost.
    /// </summary>
    private NodeVector pos;
    private void Update()
    {
        if(!WorldLoader.WORLD_LOADED || WorldLoader.MENU_ACTIVE)
            return;

        // Key 1 clears the template; keys 2 to 4 select a new instance whose only role is to
        // supply its runtime type and range.
        if (Input.GetKeyDown(KeyCode.Alpha1))
            selectTemplate(null);
        if (Input.GetKeyDown(KeyCode.Alpha2))
            selectTemplate(new HouseData());
        if (Input.GetKeyDown(KeyCode.Alpha3))
            selectTemplate(new WoodcutterData());
        if (Input.GetKeyDown(KeyCode.Alpha4))
            selectTemplate(new TreeData());

        RaycastHit hit;
        // Only the Ground layer is hit, so the ghost and placed objects never block the ray.
        int mask = LayerMask.GetMask("Ground");
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, mask))
        {
            pos = NodeVector.ToGrid(hit.point.x, hit.point.z);
            mousePos.text = $"Grid: {pos.x}, {pos.y}";

            // Index 0 is always the chunk under the mouse, and up to eight neighbour chunks follow
            // so that items near a chunk border are still found. If the main chunk is null the
            // loop stops and the list holds only that null.
            List<Chunk> chunks = new List<Chunk>();
            chunks.Add(WorldLoader.gameData.getChunk(pos)); //Main Chunk
            foreach (var dir in SUPER_AI.DIRECTIONS) //Side Chunks
            {
                if (chunks[0] == null)
                    break;
                // Neighbours are found in chunk coordinates: chunk (0,3) plus direction (-1,0)
                // gives (-1,3), which the bounds test drops.
                NodeVector dirPos = new NodeVector(chunks[0].chunkX, chunks[0].chunkZ) + dir;
                if (dirPos.x >= 0 && dirPos.y >= 0 && dirPos.x < WorldLoader.gameData.mapSize && dirPos.y < WorldLoader.gameData.mapSize)
                    chunks.Add(WorldLoader.gameData.chunks[dirPos.x, dirPos.y]);
            }

            if (templatePlacer)
            {
                templatePlacer.SetActive(true);
                // The ghost moves a fraction of the way on each frame, so it glides to the cell
                // instead of snapping there.
                templatePlacer.transform.position = Vector3.Lerp(templatePlacer.transform.position, pos.ToVector3(), Time.deltaTime * 20);
            }

            if(selected == null) //Pick Up
            {
                // The nearest item is searched for only while the right button is held; otherwise
                // nearestPlaceable stays null and the panel is left as it was.
                float nearest = int.MaxValue;
                Chunk nearestChunk = null;
                Placeable nearestPlaceable = null;
                foreach (Chunk chunk in chunks)
                {
                    if (chunk != null)
                    {
                        foreach (Placeable placed in chunk.placedItems)
                        {
                            if (Input.GetMouseButton(1))
                            {
                                float dist = NodeVector.Distance(placed.pos, pos);
                                if (dist < nearest)
                                {
                                    nearestChunk = chunk;
                                    nearestPlaceable = placed;
                                    nearest = dist;
                                }
                            }
                        }
                    }
                }

                if (nearestPlaceable != null)
                {
                    buildingInfo.gameObject.SetActive(true);
                    buildingInfo.transform.position = nearestPlaceable.pos.ToVector3() + new Vector3(0, 8, 0);
                    string text = "";
                    // Lists the item's public fields by reflection, one "name = value" per line,
                    // under its type name in bold.
                    foreach (FieldInfo info in nearestPlaceable.GetType().GetFields())
                    {
                        text += (info.Name + " = " + info.GetValue(nearestPlaceable) + " \n");
                    }
                    buildingInfo.GetComponentInChildren<TextMeshProUGUI>().text = "<b>" + nearestPlaceable.ToString() + "</b>\n" + text;
                    // The lambda captures the chunk and item found on this frame, then removes the
                    // item from that chunk's list and destroys its object.
                    buildingInfo.GetComponentInChildren<Button>().OnAction(() =>
                    {
                        nearestChunk.placedItems.Remove(nearestPlaceable);
                        if (nearestPlaceable.gameObject)
                        {
                            Destroy(nearestPlaceable.gameObject);
                            buildingInfo.gameObject.SetActive(false);
                        }
                    });
                }

                // Hides the panel once it is more than 400 units from this object.
                if (Vector3.Distance(buildingInfo.transform.position, transform.position) > 400)
                    buildingInfo.gameObject.SetActive(false);
            }

            // The colour encodes the result: red for ground that isn't flat or for an overlap,
            // blue when no range covers the cell, white when placement is allowed. Each early
            // return keeps the colour set just before it.
            templateMaterial.color = new Color32(255, 0, 0, 100);

            // Only ground hit at height 0 can be built on.
            if (hit.point.y != 0)
                return;

            bool canPlace = false;
            // Placement needs an item whose own range is above 0 and whose distance is below the
            // sum of both ranges. With House and Woodcutter at range 8, a Woodcutter fits anywhere
            // closer than 16 cells to a House. Tree and Stone have range 0, so they never enable
            // placement.
            foreach (var chunk in chunks) //Check if we can Place Building and show Range
            {
                if (chunk != null)
                {
                    foreach(var placed in chunk.placedItems)
                    {
                        if (selected != null)
                        {
                            // An overlap of the ghost's box with any placed item's box, both
                            // rounded to grid cells, ends the whole check.
                            if (NodeVector.collideWith(templatePlacer.GetComponent<BoxCollider>(), placed.getCollider()))
                                return;

                            if (NodeVector.Distance(placed.pos, pos) < placed.getRange() + selected.getRange() && placed.getRange() > 0)
                            {
                                canPlace = true;
                                placed.rangeObj.SetActive(true);
                            }
                            else
                                placed.rangeObj.SetActive(false);
                        }
                        else
                            placed.rangeObj.SetActive(false);
                    }
                }
            }

            templateMaterial.color = new Color32(0, 0, 255, 100);

            if (!canPlace)
                return;

            templateMaterial.color = new Color32(255, 255, 255, 100);

            if(Input.GetMouseButtonDown(1) && selected != null)
            {
                // Builds a new object of the selected runtime type, so the template itself is
                // never placed and can be reused. The new object always goes into the main chunk.
                Placeable newObj = (Placeable)Activator.CreateInstance(selected.GetType());
                newObj.pos = pos;
                chunks[0].placedItems.Add(newObj);
                newObj.spawn(chunks[0].gameObject.transform);
            }
        }
        else
        {
            if (templatePlacer)
                templateMaterial.color = new Color32(255, 0, 0, 100);
        }
    }

    /// <summary>
    /// Destroys the old ghost and builds a copy of the new type's prefab 100 units above the cell.
    /// Every material slot gets templateMaterial, so Update's colour changes tint the whole ghost,
    /// and a range field is attached.
    /// </summary>
    private void selectTemplate(Placeable template)
    {
        selected = template;
        Destroy(templatePlacer);
        if (template != null)
        {
            GameObject prefab = PrefabLoader.getPrefab(template.GetType());
            if (prefab)
            {
                templatePlacer = Instantiate(prefab, pos.ToVector3() + new Vector3(0, 100, 0), prefab.transform.rotation);
                templatePlacer.name = "PlaceHolder";
                foreach (MeshRenderer mesh in templatePlacer.GetComponentsInChildren<MeshRenderer>())
                {
                    Material[] mats = new Material[mesh.materials.Length];
                    for (int i = 0; i < mesh.materials.Length; i++)
                        mats[i] = templateMaterial;
                    mesh.materials = mats;
                }
                // Layer 2 is Unity's built-in Ignore Raycast layer.
                templatePlacer.layer = 2;

                GameObject rangeField = Instantiate(PrefabLoader.getPrefab(4)); //4 is RangeField
                rangeField.transform.SetParent(templatePlacer.transform);
                rangeField.transform.localPosition = Vector3.zero;
                // The scale is a diameter in world units: range 8 gives 8 × 4 × 2 = 64.
                rangeField.transform.localScale = (new Vector3(selected.getRange(), .1f, selected.getRange()) * NodeVector.gridSize) * 2;
            }
        }

        buildingInfo.gameObject.SetActive(false);
    }
}
