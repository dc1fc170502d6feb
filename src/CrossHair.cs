/*
 * Moves the crosshair to the mouse's world position each frame while keeping its own depth.
 */
using UnityEngine;

public class CrossHair : MonoBehaviour
{
    void Update()
    {
        var mousePos = Input.mousePosition;
        var mousePosWorld = Camera.main.ScreenToWorldPoint(mousePos);
        transform.position = new Vector3(mousePosWorld.x, mousePosWorld.y, transform.position.z);
    }
}
