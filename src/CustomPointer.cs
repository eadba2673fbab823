/*
 * Hides the system cursor and moves the scene's "Cursor" object each frame to the mouse position
 * projected 1 unit in front of the main camera.
 */
using UnityEngine;

public class CustomPointer : MonoBehaviour
{
    Transform pointer;
    void Start()
    {
        pointer = GameObject.Find("Cursor").transform;
        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1);
        pointer.position = Camera.main.ScreenToWorldPoint(mousePos);
    }
}
