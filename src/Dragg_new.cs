/*
 * Moves the object to the mouse's world point, 10 units from the main camera, while it is dragged.
 */
using UnityEngine;

public class Dragg_new : MonoBehaviour
{

    private float distance = 10;

    void OnMouseDrag()
    {
        Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, distance);
        Vector3 objPos = Camera.main.ScreenToWorldPoint(mousePos);
        transform.position = objPos;

    }
}
