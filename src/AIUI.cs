/*
 * Scene component that owns the cell grid, the random walls and the list of AIs. On start and on
 * each Space press it hides every painted cell, marks the end, regenerates walls and restarts
 * every AI from (3,3) to the top-right cell. Cells are created lazily as UI Images. When every AI
 * has reported, their logs are appended to a file.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AIUI : MonoBehaviour {

    /// <summary>
    /// nodeObjs and endPos are sized from this value when the component is created.
    /// </summary>
    public static int gridSize = 40;
    public static List<NodeVector> walls = new List<NodeVector>();

    public List<AI> AIs = new List<AI> { new SUPER_AI() };
    public Sprite sprite_wall, sprite_dot;

    public GameObject[,] nodeObjs = new GameObject[gridSize, gridSize];
    private NodeVector startPos = new NodeVector(3, 3), endPos = new NodeVector(gridSize - 1, gridSize - 1);
    private int finnishedAIs;
    private string finnishedLog = "";

    private void Start() {
        AI.AIUI = this;
        reset();
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Space)) reset();
    }

    private void reset() {
        finnishedAIs = 0;
        finnishedLog = "";
        foreach (GameObject obj in nodeObjs) {
            if (!obj) continue;
            // Alpha 0 hides a cell without destroying it, so createNode can reuse it.
            obj.GetComponent<Image>().color = new Color32(55, 55, 55, 0);
        }
        changeColor(endPos, Color.magenta, sprite_dot);

        createWalls();
        foreach (AI ai in AIs) {
            ai.Start(this, startPos, endPos);
        }
    }

    public void finnished(string log) {
        finnishedAIs++;
        finnishedLog += log + " | ";
        // The file is written once the report count equals AIs.Count; with the single listed AI,
        // its first report writes the line.
        if (finnishedAIs == AIs.Count) {
            try {
                StreamWriter sw = File.AppendText(Application.persistentDataPath + "/ai_log.txt");
                sw.WriteLine(finnishedLog);
                sw.Close();
            } catch (IOException io) {
                Debug.LogError(io.StackTrace);
            }
        }
    }

    public void createWalls() {
        walls.Clear();
        // With gridSize 40 the bound is 1600/1.5 ≈ 1066.7, so 1067 random attempts; Random.Range
        // excludes its upper bound, giving coordinates 0–39. Skipped hits leave fewer walls than
        // attempts.
        for (int i = 0; i < (gridSize * gridSize / 1.5f); i++) {
            NodeVector pos = new NodeVector(Random.Range(0, gridSize), Random.Range(0, gridSize));
            if (pos == endPos || pos == startPos || walls.Contains(pos)) continue;
            walls.Add(pos);
            changeColor(pos, new Color32(0, 0, 0, 255), sprite_wall);
        }
    }

    public Image createNode(int x, int y) {
        // At most one GameObject exists per cell; repeated paints reuse it.
        if (nodeObjs[x, y] != null) return nodeObjs[x, y].GetComponent<Image>();

        GameObject obj = new GameObject("Node");
        RectTransform trans = obj.AddComponent<RectTransform>();
        obj.transform.SetParent(transform);
        Image img = obj.AddComponent<Image>();
        img.color = new Color32(55, 55, 55, 0);
        // Anchors cover the cell's fraction of the parent: x=3 with 40 cells spans 0.075 to 0.1.
        // Zero offsets make the rect fill exactly that area.
        trans.anchorMin = new Vector2(x * (1f / gridSize), y * (1f / gridSize));
        trans.anchorMax = new Vector2((x + 1) * (1f / gridSize), (y + 1) * (1f / gridSize));
        trans.offsetMin = Vector2.zero;
        trans.offsetMax = Vector2.zero;
        nodeObjs[x, y] = obj;
        return img;
    }

    public void changeColor(NodeVector pos, Color color, Sprite sprite) {
        Image img = createNode(pos.x, pos.y);
        img.color = color;
        img.sprite = sprite;
    }

    public bool isWall(NodeVector pos) { return walls.Contains(pos); }

}
