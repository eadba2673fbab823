using UnityEngine;

public class MousePointer : MonoBehaviour
{
    public Transform pointer;
    // Start is called before the first frame update
    void Start()
    {
        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 mousePos = Input.mousePosition;
        // A z of 1 places the pointer one unit in front of the main camera.
        mousePos.z = 1;
        pointer.position = Camera.main.ScreenToWorldPoint(mousePos);
        pointer.gameObject.SetActive(true);

    }
}
