/*
 * Drives the game from standard input. Open registers a set of prefabs in Resources and the three
 * scene builders in Engine.scenes, then loads the menu or the pathfinding scene. Main then passes
 * each input line to Command and writes out what it returns. Command turns words into queued
 * input, paced frames, UI actions or a printout of the live object tree. The scene builders link
 * the scripts' fields to objects made with the Make helpers, so the prefabs and the scene list
 * must exist before Engine.LoadScene runs a builder and starts its behaviours.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game's start: builds the three scenes in code, as the scene files would, registers the blank
/// placeholder prefabs and runs the commands read from standard input (see README.md).
/// </summary>
public static class Program {

    public static void Main(string[] args) {
        Open(args);
        string line;
        // One clock for the whole run, so each wait command paces its frames against real time.
        Stopwatch clock = Stopwatch.StartNew();
        while ((line = Console.ReadLine()) != null)
            Console.Write(Command(line, clock));
    }

    /// <summary>
    /// Opens the menu, or the pathfinding scene with the AIs named after "ai".
    /// </summary>
    public static void Open(params string[] args) {
        // Creating the data folder does nothing when it already exists, so saves and loads always
        // find it.
        Directory.CreateDirectory(Application.dataPath);
        // The stub's LayerMask.GetMask looks names up in this array, so GetMask("Ground") gives 1
        // << 10, that is 1024.
        LayerMask.layers[10] = "Ground";
        // Load gives null for an unknown name, which converts to false, so the prefabs are made
        // only once per process even when Open runs again.
        if (!Resources.Load("tree")) {
            foreach (string name in new[] { "building1", "tree", "stone", "woodcutter", "range" }) {
                GameObject prefab = new GameObject(name);
                prefab.AddComponent<MeshRenderer>().material = new Material();
                if (name != "range") prefab.AddComponent<BoxCollider>();
                // Add takes the prefab out of Engine.objects, so scene loads do not destroy it and
                // frames do not update it.
                Resources.Add(prefab);
            }
        }
        // Only an exact first word "ai" chooses the pathfinding scene; the words after it are AI
        // type names.
        bool ai = args.Length > 0 && args[0] == "ai";
        Engine.scenes.Clear();
        // The index order is 0 menu, 1 world, 2 pathfinding. The lambda keeps args, so reloading
        // scene 2 builds the same AIs.
        Engine.scenes.AddRange(new Action[] { Menu, World, () => Pathfinding(args.Skip(1).ToArray()) });
        Engine.LoadScene(ai ? 2 : 0);
    }

    /// <summary>
    /// Runs one command; returns what it prints. With a clock, frames are paced at 60 a second.
    /// </summary>
    public static string Command(string line, Stopwatch clock = null) {
        // Text after '#' is dropped. A line holding only a comment has no words and falls into
        // case null.
        line = line.Split('#')[0];
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Everything after the first word and one separator. For "type SaveName my world", rest is
        // "SaveName my world". With extra spaces, rest keeps leading spaces, which click trims.
        string rest = words.Length > 1 ? line.Substring(line.IndexOf(words[0]) + words[0].Length + 1) : "";
        switch (words.FirstOrDefault()) {
            case null:
                break;
            case "wait":
                // With no count, one frame runs. With a clock, each frame is due 1000 / 60 = 16 ms
                // (integer division) after it starts. A slow frame sleeps not at all, and without
                // a clock nothing sleeps.
                for (int i = words.Length > 1 ? int.Parse(words[1]) : 1; i > 0; i--) {
                    long due = clock == null ? 0 : clock.ElapsedMilliseconds + 1000 / 60;
                    Engine.Frame();
                    if (clock != null && due > clock.ElapsedMilliseconds) Thread.Sleep((int)(due - clock.ElapsedMilliseconds));
                }
                break;
            case "key":
                // The key name must match a KeyCode member exactly, or Enum.Parse throws. The
                // press is only queued and shows in the next frame.
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                break;
            case "mouse":
                Input.MoveMouse(new Vector3(Number(words[1]), Number(words[2]), 0));
                break;
            case "down":
            case "up":
                // "down 0" then "up 0" gives a press and a release. The button index must be 0 to
                // 2, the size of the stub's arrays.
                Input.SetMouseButton(int.Parse(words[1]), words[0] == "down");
                break;
            case "scroll":
                Input.Scroll(Number(words[1]));
                break;
            case "click":
                // Matches the object's name or the text of the first label in its subtree, and the
                // first active match wins. Enter comes before click, as a pointer would hover
                // first.
                Button button = Active<Button>().FirstOrDefault(b => b.name == rest.Trim() || b.GetComponentInChildren<TextMeshProUGUI>()?.text == rest.Trim());
                if (!button) return $"no button {rest}\n";
                button.OnPointerEnter(new PointerEventData());
                button.OnPointerClick(new PointerEventData());
                break;
            case "slider":
                // The label is every word between the command and the last word, which is the
                // value. For "slider Map Size 3", the label is "Map Size" and the value is 3.
                string label = string.Join(" ", words.Skip(1).Take(words.Length - 2));
                Slider slider = Active<Slider>().FirstOrDefault(s => s.transform.parent?.GetComponentInChildren<TextMeshProUGUI>()?.text == label);
                if (!slider) return $"no slider {label}\n";
                slider.value = Number(words.Last());
                break;
            case "type":
                string name = words.Length > 1 ? words[1] : "";
                TMP_InputField field = Active<TMP_InputField>().FirstOrDefault(f => f.name == name);
                if (!field) return $"no input field {name}\n";
                // Text after the field name and one space. "type SaveName" alone clears the field.
                field.text = rest.Length > name.Length ? rest.Substring(name.Length + 1) : "";
                break;
            case "show":
                StringBuilder tree = new StringBuilder();
                // Starts at the root objects; Show walks down from them.
                Show(Engine.objects.Where(o => o.transform.parent == null).Select(o => o.transform), 0, tree);
                return tree.ToString();
            default:
                return $"unknown command {words[0]}\n";
        }
        return "";
    }

    /// <summary>
    /// The components of type T on the active objects of the loaded scene.
    /// </summary>
    public static IEnumerable<T> Active<T>() =>
        Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null);

    /// <summary>
    /// Invariant culture, so "1.5" parses the same under any system locale.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    // Siblings that read the same are printed once with their count, their children together.
    private static void Show(IEnumerable<Transform> nodes, int depth, StringBuilder tree) {
        // Objects that are inactive themselves are skipped with their whole subtree. Siblings are
        // grouped by the text Describe gives.
        foreach (IGrouping<string, Transform> group in nodes.Where(t => t.gameObject.activeSelf).GroupBy(Describe)) {
            tree.Append(' ', depth * 2).Append(group.Key);
            // A single object shows its world position, and a group shows only its count. Three
            // identical trees print one "tree ... x3" line, and their children are merged one
            // level deeper.
            tree.AppendLine(group.Count() > 1 ? " x" + group.Count() : " at " + group.First().position);
            Show(group.SelectMany(t => Enumerable.Range(0, t.childCount).Select(t.GetChild)), depth + 1, tree);
        }
    }

    private static string Describe(Transform t) {
        // Text comes from a label first, else from an input field. Colour comes from an Image
        // first, else from the renderer's first material.
        string text = t.GetComponent<TextMeshProUGUI>()?.text ?? t.GetComponent<TMP_InputField>()?.text;
        Color? colour = t.GetComponent<Image>()?.color ?? t.GetComponent<MeshRenderer>()?.material?.color;
        return t.name + (text == null ? "" : $" \"{text}\"") + (colour == null ? "" : " " + colour);
    }

    private static GameObject Make(string name, Transform parent = null) {
        GameObject obj = new GameObject(name);
        // SetParent keeps the world position, so a new object stays at the origin.
        obj.transform.SetParent(parent);
        return obj;
    }

    private static Canvas MakeCanvas(string name, Transform parent = null) {
        GameObject obj = Make(name, parent);
        // Adding a RectTransform replaces the object's Transform and keeps its place under the
        // parent.
        obj.AddComponent<RectTransform>();
        return obj.AddComponent<Canvas>();
    }

    private static TextMeshProUGUI MakeText(string name, Transform parent, string text) {
        TextMeshProUGUI label = Make(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    private static Button MakeButton(string name, Transform parent, string text) {
        GameObject obj = Make(name, parent);
        obj.AddComponent<Image>();
        // The caption sits in a child named "Text", which the click command can match.
        MakeText("Text", obj.transform, text);
        return obj.AddComponent<Button>();
    }

    private static void Menu() {
        Transform canvas = MakeCanvas("Canvas").transform;
        MainMenu menu = Make("MainMenu", canvas).AddComponent<MainMenu>();
        menu.generateMap = MakeButton("GenerateMap", menu.transform, "Generate Map");

        MapSettings settings = Make("MapSettings", canvas).AddComponent<MapSettings>();
        // The setting holds a label and a slider as siblings, which is how the slider command
        // finds a slider by the label text in its parent.
        settings.temp = Make("Setting", settings.transform);
        MakeText("Label", settings.temp.transform, "");
        settings.fill = Make("Fill", Make("Slider", settings.temp.transform).AddComponent<Slider>().transform).AddComponent<Image>();
        settings.mapSizeColor = new Color(0.9f, 0.5f, 0.2f);
        settings.chunkSizeColor = new Color(0.9f, 0.8f, 0.2f);
        settings.scaleColor = new Color(0.2f, 0.6f, 0.9f);
        settings.percentageColor = new Color(0.3f, 0.8f, 0.3f);

        MakeButton("SaveFile", Make("SaveFiles", canvas).AddComponent<SaveFiles>().transform, "");
    }

    private static void World() {
        WorldLoader loader = Make("WorldLoader").AddComponent<WorldLoader>();
        loader.loadingScreen = MakeCanvas("LoadingScreen");
        loader.progressBar = Make("ProgressBar", loader.loadingScreen.transform).AddComponent<RectTransform>();
        loader.material = new Material { color = new Color(0.4f, 0.7f, 0.3f) };

        loader.menuCanvas = MakeCanvas("Menu");
        loader.save_inputfield = Make("SaveName", loader.menuCanvas.transform).AddComponent<TMP_InputField>();
        loader.save_button = MakeButton("Save", loader.menuCanvas.transform, "Save");
        loader.back_button = MakeButton("Back", loader.menuCanvas.transform, "Back");

        GameObject rig = Make("CameraRig");
        GameObject camera = Make("Main Camera", rig.transform);
        // Camera.main looks for an active object with this tag, so the tag must be set.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // With the rig turned 60 degrees about x, the camera's local (0, 0, -40) lies at (0,
        // 34.64, -20) in the world. It looks along (0, -0.87, 0.5), down at the rig's point.
        camera.transform.localPosition = Vector3.back * 40;
        rig.transform.rotation = Quaternion.Euler(60, 0, 0);
        loader.cam = rig.AddComponent<CameraMovement>();

        Canvas info = MakeCanvas("BuildingInfo");
        MakeText("Info", info.transform, "");
        MakeButton("Delete", info.transform, "Delete");
        // The info panel starts hidden, so the show command leaves it out until it is activated.
        info.gameObject.SetActive(false);
        loader.cam.buildInfo = info;
        Build build = rig.AddComponent<Build>();
        build.worldLoader = loader;
        build.mousePos = MakeText("MousePos", MakeCanvas("HUD").transform, "");
        build.buildingInfo = info;
        build.templateMaterial = new Material();

        loader.water = Make("Water");
        loader.water.AddComponent<MeshRenderer>().material = new Material { color = new Color(0.2f, 0.4f, 0.8f, 0.8f) };
        loader.water.AddComponent<WaterAnimation>().cam = loader.cam;

        Make("BuildMenu").AddComponent<BuildMenu>();
    }

    private static void Pathfinding(string[] names) {
        AIUI aiui = Make("Grid", MakeCanvas("Canvas").transform).AddComponent<AIUI>();
        aiui.sprite_wall = new Sprite();
        aiui.sprite_dot = new Sprite();
        // Type.GetType with true throws when a name does not resolve. Each type needs a public
        // parameterless constructor and must cast to AI. With no names, the field is not set here.
        if (names.Length > 0) aiui.AIs = names.Select(name => (AI)Activator.CreateInstance(Type.GetType(name, true))).ToList();
    }
}
