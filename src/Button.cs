/*
 * Tints a UI button toward its hover colors while the pointer is over it or while active is set,
 * and runs one stored Action on click. Each frame Update eases the Image and the first child
 * TextMeshProUGUI part of the way toward their targets, so colors fade rather than switch.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[ExecuteInEditMode]
public class Button : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {

    public Color background = Color.white;
    public Color background_hover = Color.white;
    public Color text = Color.white;
    public Color text_hover = Color.white;

    public bool active;
    private bool hover;
    private int transition_speed = 20;

    void Update() {
        // The Lerp factor deltaTime*20 closes about a third of the gap per frame at 60 fps, so the
        // color settles within a few frames.
        GetComponent<Image>().color = Color.Lerp(GetComponent<Image>().color, (hover || active ? background_hover : background), Time.deltaTime * transition_speed);
        GetComponentInChildren<TextMeshProUGUI>().color = Color.Lerp(GetComponentInChildren<TextMeshProUGUI>().color, (hover || active ? text_hover : text), Time.deltaTime * transition_speed);
    }

    /// <summary>
    /// Only one callback is kept. OnAction replaces any earlier one, and a click with none set does
    /// nothing.
    /// </summary>
    private Action action;
    public void OnPointerEnter(PointerEventData eventData) {
        this.hover = true;
    }

    public void OnPointerExit(PointerEventData eventData) {
        this.hover = false;
    }

    public void OnAction(Action action) {
        this.action = action;
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (action != null) action();
    }

    public void setActive(bool active) {
        this.active = active;
    }
}
