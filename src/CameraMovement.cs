/*
 * Moves a camera rig by dragging with the left mouse button and zooms with the scroll wheel; both
 * ease towards their targets on each frame. zoom runs from 0 to 1 and sets the child camera's
 * distance, the drag speed and the scale of the build info canvas.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    private const int MIN_ZOOM = 40;
    private const int MAX_ZOOM = 1600;
    private const int MIN_SPEED = 20;
    private const int MAX_SPEED = 600;

    float speed;
    float zoom;
    Vector3 mouseOrigin;
    Vector3 camOrigin;

    Vector3 newPos;
    public Canvas buildInfo;
    private void Update()
    {
        if(!WorldLoader.WORLD_LOADED || WorldLoader.MENU_ACTIVE)
            return;
        camMovement();
        zoomControl();
    }

    /// <summary>
    /// Sets the drag target as well, so the lerp doesn't pull the rig back.
    /// </summary>
    public void setPos(Vector3 pos)
    {
        newPos = pos;
        transform.position = pos;
    }

    private void camMovement()
    {
        if (Input.GetMouseButtonDown(0))
        {
            mouseOrigin = Input.mousePosition;
            camOrigin = transform.position;
        }

        if (Input.GetMouseButton(0))
        {
            // Drag scale grows with zoom: one pixel moves the rig 0.1 units at zoom 0 and 1 unit
            // at zoom 1.
            newPos = camOrigin + new Vector3((mouseOrigin.x - Input.mousePosition.x) * (.1f + zoom * .9f), 0, (mouseOrigin.y - Input.mousePosition.y) * (.1f + zoom * .9f));
        }

        transform.position = Vector3.Lerp(transform.position, newPos, Time.deltaTime * 10);
    }

    private void zoomControl()
    {
        // Steps are proportional: zoom 0.5 scrolled in becomes 0.5 − (0.005 + 0.04) = 0.455.
        if (Input.mouseScrollDelta.y > 0)
            zoom -= 0.005f + zoom * .08f;
        if (Input.mouseScrollDelta.y < 0)
            zoom += 0.005f + zoom * .08f;
        zoom = Mathf.Clamp(zoom, 0, 1);

        // The camera sits 40 + zoom × 1560 units back, for example 820 at zoom 0.5.
        GetComponentInChildren<Camera>().transform.localPosition = 
            Vector3.Lerp(GetComponentInChildren<Camera>().transform.localPosition, 
            Vector3.back * (MIN_ZOOM + zoom * (MAX_ZOOM - MIN_ZOOM)), Time.deltaTime * 10);

        // The scale runs from 0.05 to 0.45 and stops growing once zoom passes 0.4.
        buildInfo.transform.localScale = new Vector3(Mathf.Clamp(zoom, 0, .4f) + 0.05f, Mathf.Clamp(zoom, 0, .4f) + 0.05f, 1);
    }

    public void setZoom(float zoom)
    {
        this.zoom = zoom;
        zoomControl();
    }

    public float getZoom()
    {
        return zoom;
    }
}
