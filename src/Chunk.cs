/*
 * Builds one square tile of terrain. A worker thread turns height noise into quads and a list of
 * items to place, while a coroutine waits for that result and then makes the mesh, renderer and
 * collider on the main thread. meshData is the hand-off between the two. Because meshData and
 * placedItems are serialized, a chunk restored from a save skips generation. After the callback,
 * two coroutines on the parent show the chunk only near the camera and spawn its items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

[Serializable]
public class Chunk {

    private static Vector3[] vertOrder = { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 0, 1), new Vector3(0, 0, 1) };
    private static byte[][] triangleOrder = { new byte[]{ 3, 2, 0, 2, 1, 0}, new byte[]{0, 1, 2, 0, 2, 3} };
    private static Vector2[] uvMapping = { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };

    public SMesh meshData;

    public int chunkX, chunkZ;
    [NonSerialized] public GameObject gameObject;
    [NonSerialized] private Material mat;
    [NonSerialized] private bool created;

    public List<Placeable> placedItems = new List<Placeable>();

    public IEnumerator createChunk(MonoBehaviour parent, int x, int z, Material mat, Action callback) {
        // created is not serialized, so a chunk restored from a save starts false and is built
        // again, while a second call in the same session returns at once.
        if (created) yield break;
        created = true;
        this.chunkX = x;
        this.chunkZ = z;
        this.mat = mat;
        gameObject = new GameObject("Chunk");
        gameObject.SetActive(false);
        gameObject.layer = 10; //terrain
        gameObject.transform.SetParent(parent.transform);
        gameObject.transform.position = new Vector3(chunkX * WorldLoader.gameData.chunkSize * WorldLoader.gameData.unitSize, 0, chunkZ * WorldLoader.gameData.chunkSize * WorldLoader.gameData.unitSize);

        // meshData is assigned only as the worker's last step, after placedItems is filled, so
        // polling it for null each frame is how this coroutine waits for the thread.
        if (meshData == null) new Thread(generateMesh).Start();
        while (meshData == null) yield return null;

        MeshRenderer renderer = gameObject.AddComponent<MeshRenderer>();
        MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();
        MeshCollider meshCollider = gameObject.AddComponent<MeshCollider>();

        Mesh mesh = meshData.ToMesh();

        renderer.material = mat;
        meshFilter.mesh = mesh;
        meshCollider.sharedMesh = mesh;

        // Invoked before the chunk is shown or its items spawn; WorldLoader counts these calls as
        // load progress.
        callback();

        parent.StartCoroutine(showChunk());
        parent.StartCoroutine(loadPlaceables());
    }


    /// <summary>
    /// Works on a chunkSize by chunkSize grid of squares, each with four vertices and six indices.
    /// With chunkSize 16 that is 1024 vertices and 1536 indices. polyCount is the next free square
    /// slot.
    /// </summary>
    private void generateMesh() {
        Vector3[] verts = new Vector3[WorldLoader.gameData.chunkSize * WorldLoader.gameData.chunkSize * 4];
        int[] tris = new int[WorldLoader.gameData.chunkSize * WorldLoader.gameData.chunkSize * 6];
        Vector2[] uvs = new Vector2[verts.Length];
        Vector3[] normals = new Vector3[verts.Length];
        bool underWater = true;

        int polyCount = 0;

        System.Random random = new System.Random();

        for (int x = 0; x < WorldLoader.gameData.chunkSize; x++) {
            for (int z = 0; z < WorldLoader.gameData.chunkSize; z++) {
                for (int tri = 0; tri < 6; tri++) {
                    tris[polyCount * 6 + tri] = polyCount * 4 + triangleOrder[0][tri];
                }

                bool placeable = true;
                float maxHeight = -200;

                for (int v = 0; v < 4; v++) {
                    Vector3 vert = new Vector3(x + vertOrder[v % 4].x, 0, z + vertOrder[v % 4].z);
                    // Corners run from 0 to chunkSize inclusive, so neighbouring chunks sample the
                    // same height on their shared edge.
                    float height = getMapHeight((int)vert.x, (int)vert.z);

                    if (height > maxHeight) maxHeight = height;

                    // getMapHeight never returns above 0, so a square is placeable only when all
                    // four corners lie on the flat top level.
                    if (height != 0) placeable = false;

                    verts[polyCount * 4 + v] = vert * WorldLoader.gameData.unitSize + new Vector3(0, height, 0);
                    uvs[polyCount * 4 + v] = uvMapping[v % 4];
                }

                if (maxHeight > -4f) underWater = false;
                // A square is kept only if some corner is above -4, the height WorldLoader gives
                // the water. Otherwise polyCount stays the same and the next square overwrites the
                // same vertex, uv and index slots.
                if (maxHeight > -4f) polyCount++; //Skip this square if under water To lower mesh count

                if (placeable) {
                    for (int subX = 0; subX < WorldLoader.gameData.unitSize / NodeVector.gridSize; subX++) {
                        for (int subZ = 0; subZ < WorldLoader.gameData.unitSize / NodeVector.gridSize; subZ++) {
                            Placeable placement = null;
                            // density works as a percent. Next(0, 100) gives 0 to 99, so density
                            // 25 passes for 25 of those values.
                            if (random.Next(0, 100) < WorldLoader.gameData.density) {
                                foreach (NoiseData noise in WorldLoader.gameData.ratios) {
                                    // The first entry in ratios whose noise passes at this
                                    // square's world coordinates wins. noise.type needs a
                                    // parameterless constructor and must derive from Placeable, or
                                    // the cast throws.
                                    if (noise.getNoiseState(chunkX * WorldLoader.gameData.chunkSize + x, chunkZ * WorldLoader.gameData.chunkSize + z)) { //if tree noise map is passed
                                        placement = (Placeable)Activator.CreateInstance(noise.type);
                                        break;
                                    }
                                }
                            }

                            if (placement != null) {
                                placement.pos = (NodeVector.ToGrid(chunkX * WorldLoader.gameData.chunkSize * WorldLoader.gameData.unitSize, chunkZ * WorldLoader.gameData.chunkSize * WorldLoader.gameData.unitSize) //Chunk Offset
                                    + NodeVector.ToGrid(x * WorldLoader.gameData.unitSize, z * WorldLoader.gameData.unitSize) //Rotation Offset
                                    + new NodeVector(subX, subZ)); //BN Offset

                                placedItems.Add(placement);
                            }
                        }
                    }

                }
            }
        }

        SMesh mesh = new SMesh();
        // If every square was skipped, set is never called, but meshData is still assigned so the
        // waiting coroutine can go on.
        if (!underWater) mesh.set(verts, tris, uvs, normals);
        this.meshData = mesh;

    }

    private Vector3 calculateNormal(Vector3 a, Vector3 b, Vector3 c) {
        Vector3 side1 = b - a;
        Vector3 side2 = c - a;
        Vector3 perp = Vector3.Cross(side1, side2);
        return perp / perp.magnitude;
    }

    public float getMapHeight(int x, int z) {
        //ouside of chunk
        if (x < 0 || z < 0 || x > WorldLoader.gameData.chunkSize || z > WorldLoader.gameData.chunkSize) return -100;

        x += chunkX * WorldLoader.gameData.chunkSize;
        z += chunkZ * WorldLoader.gameData.chunkSize;

        // Noise near 0.5 maps to sea level. 0.6 gives 25.6, clamped to 0; 0.45 gives -12.8; 0.2
        // gives -76.8, clamped to -64.
        return Mathf.Clamp((NoiseData.getHeight(x, z) - 0.5f) * 256, -64, 0);
    }

    public IEnumerator showChunk() {
        while (true) {
            yield return null;
            CameraMovement cam = Camera.main.GetComponentInParent<CameraMovement>();
            // Distance is measured from the chunk's centre, its corner plus half its world width,
            // to the CameraMovement above the main camera, every frame for as long as the parent
            // runs this.
            bool show = Vector3.Distance(gameObject.transform.position + new Vector3(WorldLoader.gameData.chunkSize * WorldLoader.gameData.unitSize / 2, 0, WorldLoader.gameData.chunkSize * WorldLoader.gameData.unitSize / 2), cam.transform.position) < 1500;
            gameObject.SetActive(show);
        }
    }

    public IEnumerator loadPlaceables() {
        if (placedItems.Count > 0) {
            foreach (Placeable placeable in placedItems) {
                placeable.spawn(gameObject.transform);
            }
            yield return null;
        }

    }
}
