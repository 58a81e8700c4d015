using UnityEngine;

public class Dragg_new2 : MonoBehaviour {

    protected Vector3 point;
    protected Vector3 offset;
    public Transform target;
    
 // Use this for initialization
 void Start () {
 }

// Update is called once per frame
void Update () {
    }

    /// <summary>
    /// Must run before Dragging, otherwise offset is zero and the target jumps to the pointer.
    /// </summary>
    public void StartDragging()
    {
        point = Input.mousePosition;
       
        // Keeps the grab point only where target.position is measured in screen pixels, since the
        // mouse position is.
        offset = target.position - point;
    }
    public void Dragging()
    {
        target.position = Input.mousePosition + offset;
    }
}
