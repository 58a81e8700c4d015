/*
 * Lets a UI element be dragged with the pointer and dropped onto an object named "DropZone". On
 * release it casts a 2D ray from the element's position. A hit on the zone copies the element's
 * sprite onto the zone, makes the zone's image opaque, stops the container's animator, swaps the
 * highlight for the popup and destroys the element. A hit on anything else snaps it back to its
 * original parent's position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Draggable: MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

	public Transform parentToReturnTo;

	public GameObject PopUp;
	public GameObject resaltado;

	public void OnBeginDrag(PointerEventData eventData) {
        Debug.Log("OnBeginDrag");
        parentToReturnTo = transform.parent;
        // Lifts the element out of its container for the drag; the old parent is kept so OnEndDrag
        // can put it back.
        transform.SetParent(transform.parent.parent);
    }

    public void OnDrag(PointerEventData eventData) {
        transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData) {
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector3.forward);
        if(hit.collider != null) {
            if(hit.transform.name == "DropZone") {
				hit.transform.GetComponent<Image>().sprite = GetComponent<Image>().sprite;
				Color c = hit.transform.GetComponent<Image> ().color;
				c.a = 255;
				hit.transform.GetComponent<Image> ().color = c;
				// The element still sits under the grandparent here, so transform.parent is that
				// grandparent, not the original container.
				transform.parent.GetComponent<Animator> ().Stop ();
				resaltado.SetActive (false);
				PopUp.SetActive(true);
                Destroy(gameObject);
            } else {
                transform.position = parentToReturnTo.position;
            }
        }
        // Runs even after Destroy, because Unity destroys the object at the end of the frame. When
        // the ray hits nothing, the element keeps its dropped world position under the restored
        // parent.
        transform.SetParent(parentToReturnTo);
    }
}
