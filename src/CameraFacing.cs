/*
 * Turns the object each frame, about its vertical axis only, to face the main camera.
 */
using UnityEngine;

public class CameraFacing : MonoBehaviour
{
    public Camera cameraToLookAt;

    void Awake()
    {
        cameraToLookAt = Camera.main;
    }

    void Update()
    {
        Vector3 v = cameraToLookAt.transform.position - transform.position;
        // Keeping only the height difference makes the look target the camera's x and z at this
        // object's height, so no tilt occurs.
        v.x = v.z = 0.0f;
        transform.LookAt(cameraToLookAt.transform.position - v);
    }
}
