/*
 * Builds the new-map settings screen. It clones one slider per setting, and each slider writes
 * straight into the shared static gameData. It then hides the template. The map-noise sliders and
 * the ratio sliders are set apart by empty spacers.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class MapSettings : MonoBehaviour {

    public GameObject temp;
    public Image fill;

    /// <summary>
    /// This is static, so edits outlive this scene; WorldLoader uses this object when no save is
    /// loaded.
    /// </summary>
    public static GameData gameData = new GameData();

    public Color mapSizeColor, chunkSizeColor, scaleColor, percentageColor;
    // Start is called before the first frame update
    void Start() {
        // Slider values are floats, and integer settings truncate them, so 7.9 becomes 7.
        createSlider("MapSize", gameData.mapSize, (value) => { gameData.mapSize = (int)value; }, mapSizeColor, 1, 32);
        createSlider("ChunkSize", gameData.chunkSize, (value) => { gameData.chunkSize = (int)value; }, chunkSizeColor, 4, 32);
        createSeperator();
        foreach (NoiseData noise in gameData.mapNoises) {
            createSlider("MAP Scale", noise.scale, (value) => { noise.scale = value; }, scaleColor, 1, 256);
            createSlider("MAP Percentage", noise.percentage, (value) => { noise.percentage = value; }, percentageColor, 0, 1);
        }

        createSeperator();

        foreach (NoiseData noise in gameData.ratios) {
            createSlider(noise.type.Name + " Scale", noise.scale, (value) => { noise.scale = value; }, scaleColor, 1, 64);
            createSlider(noise.type.Name + " Percentage", noise.percentage, (value) => { noise.percentage = value; }, percentageColor, 0, 1);
        }

        temp.SetActive(false);
    }

    private void createSlider(string name, float value, UnityAction<float> callback, Color32 color, float minValue, float maxValue) {
        // This is set before temp is cloned, so when fill belongs to the template the clone takes
        // this color.
        fill.color = color; //Value Color

        GameObject slider = GameObject.Instantiate(temp);
        slider.transform.SetParent(transform);

        slider.GetComponentInChildren<TextMeshProUGUI>().text = name;
        slider.GetComponentInChildren<Slider>().minValue = minValue;
        slider.GetComponentInChildren<Slider>().maxValue = maxValue;
        // The range is set before the value so the value is not clamped to the template's old
        // range. The listener is added last so that setting the start value does not fire it.
        slider.GetComponentInChildren<Slider>().value = value;
        slider.GetComponentInChildren<Slider>().onValueChanged.AddListener(callback);
    }

    private void createSeperator() {
        GameObject gameObject = new GameObject("seperator");
        gameObject.AddComponent<RectTransform>();
        gameObject.transform.SetParent(transform);
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(1, 100);
    }
}
