/*
 * Base for step-by-step grid searches: Start stores the endpoints, calls the subclass Reset, then
 * runs a coroutine that calls Step until Stop. The static AIUI, assigned by that component,
 * supplies grid size, walls and cell painting to every subclass.
 */
using UnityEngine;
using System.Collections;

public abstract class AI {

    public static AIUI AIUI;

    protected NodeVector start, end;
    private MonoBehaviour mono;
    private Coroutine coroutine;
    public abstract void Step();
    public abstract void Reset();
    public void changeColor(NodeVector pos, Color color) { AIUI.changeColor(pos, color, AIUI.sprite_dot); }
    public void changeColor(NodeVector pos, Color color, Sprite sprite) { AIUI.changeColor(pos, color, sprite); }
    public void Start(MonoBehaviour mono, NodeVector start, NodeVector end) {
        this.start = start;
        this.end = end;
        this.mono = mono;
        // Ends any earlier run's coroutine silently (null log), so a restart is not reported as
        // finished.
        Stop(null);
        Reset();
        coroutine = mono.StartCoroutine(Update());
    }

    public void Stop(string log) {
        if (coroutine == null) return;
        mono.StopCoroutine(coroutine);
        if (log != null) {
            Debug.Log("Stop AI " + log);
            AIUI.finnished(log);
        }
    }

    /// <summary>
    /// Yields after each Step so progress is drawn between steps; the loop ends only through Stop.
    /// </summary>
    public IEnumerator Update() {
        while (true) {
            Step();
            yield return new WaitForSeconds(0);
        }
    }

    public int getGridSize() { return AIUI.gridSize; }
    public bool isWall(NodeVector pos) { return AIUI.isWall(pos); }
}
