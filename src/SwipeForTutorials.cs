/*
 * Turns a horizontal drag over a 2D collider into a tutorial page change. A press stores the start
 * point. The release measures the drag and calls the TutorialInterfaceController in the children
 * with +1 or -1.
 */
using UnityEngine;

public class SwipeForTutorials : MonoBehaviour {

    public float minDistance;

    private float distance;
    private Vector2 initPos;
    private Vector2 endPos;

    private void Awake()
    {
        minDistance = Screen.width * 0.5f;
    }

    void Update()
    {
        RaycastHit2D hit;
        // Input is read only while the pointer is over a 2D collider; a press or release elsewhere
        // is ignored and initPos keeps its old value.
        hit = Physics2D.Raycast(Input.mousePosition, Vector3.forward);
        if (hit.collider != null)
        {
            if (Input.GetMouseButtonDown(0))
            {
                initPos = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                endPos = Input.mousePosition;
                distance = Vector2.Distance(initPos, endPos);
                float horizontalDistance = endPos.x - initPos.x;
                // Any drag longer than 10 pixels counts: from (100,50) to (40,60) the length is
                // about 60.8 and the horizontal change is -60, so the page moves forward.
                if (distance > 10f)
                {
                    // A right drag goes back and a left drag goes forward; a purely vertical drag
                    // changes nothing.
                    if (horizontalDistance > 0)
                    {
                        SwitchPages(false);
                    }
                    else
                    if (horizontalDistance < 0)
                    {
                        SwitchPages(true);
                    }
                }
            }
        }
    }

    private void SwitchPages(bool forward)
    {
        // The controller is looked up on each swipe, so it must exist in this object's children
        // when the swipe ends.
        TutorialInterfaceController tutorialInterface = GetComponentInChildren<TutorialInterfaceController>();
        if (forward)
        {
            tutorialInterface.TutorialControls(1);
        }
        else {
            tutorialInterface.TutorialControls(-1);
        }
        distance = 0;
    }
}
