/*
 * Scrolls the water texture diagonally and tiles it once per four units of the object's scale on
 * each axis.
 */
using UnityEngine;

public class WaterAnimation : MonoBehaviour {

    private float speed = 0.006f;
    public CameraMovement cam;

    // Update is called once per frame
    void Update() {
        GetComponent<MeshRenderer>().material.mainTextureOffset += new Vector2(speed * Time.deltaTime, speed * Time.deltaTime);
        GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(transform.localScale.x / 4, transform.localScale.z / 4);
    }
}
