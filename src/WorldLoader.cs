/*
 * Runs the game scene. It loads the save named by fileName or falls back to MapSettings.gameData,
 * restores the camera and sizes the water. After prefabs load it builds chunks in a spiral around
 * the camera. Chunk callbacks raise loadedChunks, and when all mapSize squared chunks are done
 * WORLD_LOADED enables the Escape menu. onLoaded then starts placeable updates and calls
 * GameLoaded on every MonoTalvano.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WorldLoader : MonoBehaviour {

    [Header("Loading Screen")]
    public Canvas loadingScreen; //automatically deactives
    public RectTransform progressBar; //fills as loaded

    [Header("Game")]
    public static CameraMovement static_cam;
    public CameraMovement cam;
    public Canvas menuCanvas; //esc to show menu
    public Button save_button; //Saves map noises and then deactivates the game
    public Button back_button;
    public TMP_InputField save_inputfield;

    [Header("Terrain")]
    public Texture2D map;

    //Material used by terrain
    public Material material;

    //GameObject of the water plane
    public GameObject water;


    public static GameData gameData;
    public static string fileName;
    public static bool WORLD_LOADED = false;
    public static bool MENU_ACTIVE = false;
    private float loadProgress;
    private int loadedChunks;

    // Start is called before the first frame update
    void Start() {
        static_cam = cam;
        save_inputfield.text = fileName;

        // Statics survive scene loads, so they are reset each time the scene opens.
        WORLD_LOADED = false;
        MENU_ACTIVE = false;
        menuCanvas.gameObject.SetActive(MENU_ACTIVE);
        loadingScreen.gameObject.SetActive(true);

        save_button.OnAction(() => {
            // A blank name does nothing, and a failed save keeps the player in the scene instead
            // of returning to scene 0.
            if (save_inputfield.text.Trim().Equals("")) return;

            fileName = save_inputfield.text;
            gameData.cameraPos = VectorConverter.convert(cam.transform.position);
            gameData.cameraZoom = cam.getZoom();
            if (!DataSave.save(gameData, fileName + ".talvano")) return;
            Debug.Log("GAME Saved!");
            SceneManager.LoadScene(0);
        });

        back_button.OnAction(() => {
            SceneManager.LoadScene(0);
        });

        // From the main menu fileName is empty, so this looks for ".talvano". If that file is
        // missing, load returns null and the settings screen's data is used.
        gameData = DataSave.load(fileName + ".talvano") as GameData;
        if (gameData == null) {
            gameData = MapSettings.gameData;
            gameData.applySettings();
        }
        cam.setPos(VectorConverter.reverse_Vector3(gameData.cameraPos));
        cam.setZoom(gameData.cameraZoom);

        // The water sits at the world's centre at height -4, the level below which Chunk drops
        // squares.
        water.transform.position = NodeVector.ToGrid(gameData.getWorldUnits() / 2, gameData.getWorldUnits() / 2).ToVector3() + new Vector3(0, -4, 0);
        water.transform.localScale = new NodeVector(gameData.getWorldUnits() / 5, gameData.getWorldUnits() / 5).ToVector3() + new Vector3(0, 1, 0);


        StartCoroutine(PrefabLoader.Load(() => {
            StartCoroutine(loadChunks());
        }));
        StartCoroutine(onLoaded());
    }

    // Update is called once per frame
    void Update() {
        if (!WORLD_LOADED) return;

        if (Input.GetKeyDown(KeyCode.Escape)) {
            MENU_ACTIVE = !MENU_ACTIVE;
            menuCanvas.gameObject.SetActive(MENU_ACTIVE);
        }
    }

    IEnumerator loadChunks() {
        Debug.Log("LOADING CHUNKS started...");
        loadedChunks = 0;

        // The camera's world position divided by one chunk's world width gives the chunk the
        // camera is over.
        NodeVector pos = new NodeVector((int)cam.transform.position.x, (int)cam.transform.position.z) / (gameData.chunkSize * gameData.unitSize);

        spawnChunk(pos);
        // The loop ends on finished chunks, not on visited cells, so it keeps spiralling one ring
        // per frame until every chunk has reported back.
        for (int i = 0; loadedChunks < gameData.mapSize * gameData.mapSize; i++) {
            for (int j = 0; j < i + 1; j++) {
                // Ring i moves i+1 steps along y, then i+1 steps along x, and flips direction each
                // ring. Ring 0 goes up one and right one, and ring 1 goes down two and left two.
                // spawnChunk skips cells outside the map.
                pos.y += i % 2 == 0 ? 1 : -1;
                this.spawnChunk(pos);
            }

            for (int j = 0; j < i + 1; j++) {
                pos.x += i % 2 == 0 ? 1 : -1;
                this.spawnChunk(pos);
            }

            progressBar.localScale = new Vector2(loadProgress, 1);
            yield return null;
            //Spirals out of chunk range
        }

        Debug.Log("LOADING CHUNKS done!...");
        loadingScreen.gameObject.SetActive(false);
    }

    private void spawnChunk(NodeVector pos) {
        if (pos.x < 0 || pos.x >= gameData.mapSize ||
            pos.y < 0 || pos.y >= gameData.mapSize) return; //skip chunk dont exist
        if (gameData.chunks[pos.x, pos.y] == null) gameData.chunks[pos.x, pos.y] = new Chunk();
        StartCoroutine(gameData.chunks[pos.x, pos.y].createChunk(this, pos.x, pos.y, material, () => {
            ++loadedChunks;
            // With mapSize 4 there are 16 chunks, so after 4 callbacks progress is 0.25.
            loadProgress = (1f / (gameData.mapSize * gameData.mapSize)) * loadedChunks;
            if (loadedChunks == gameData.mapSize * gameData.mapSize) WORLD_LOADED = true;
        }));

    }

    private IEnumerator onLoaded() {
        while (!WORLD_LOADED) yield return null;
        StartCoroutine(Placeable.PlaceableUpdate());

        foreach (MonoTalvano mono in MonoTalvano.monos) mono.GameLoaded();
    }
    public Material getMaterial() {
        return material;
    }
}
