/*
 * Looping vertical snap list: each frame it moves any button that drifts more than border from the
 * center to the other end of the list. It enables the ScrollRect only on the button nearest the
 * center and, unless a drag is active, eases the panel toward that button. StartDrag and EndDrag
 * set the dragging flag that pauses the easing.
 */
using UnityEngine;
using UnityEngine.UI;

public class VerticalSnap : MonoBehaviour {
    public RectTransform panel;
    public RectTransform[] bttns;
    public RectTransform center;

    public int border;
    public float force;
    private float[] distance;
    private float[] distReposition;
    private bool dragging;
    private int bttnDistance;
    private int minButtonsNum;
    private int bttnLenght;

    void Start()
    {
        // Border is 55% of screen height and replaces any inspector value; a 1920-pixel-tall
        // screen gives 1056.
        border = (int)(Screen.height * 0.55f);
        bttnLenght = bttns.Length;
        distance = new float[bttnLenght];
        distReposition = new float[bttnLenght];

        // Spacing comes from the first two buttons, so at least two are needed and the gap between
        // each pair is taken to be the same.
        bttnDistance = (int)Mathf.Abs(bttns[1].anchoredPosition.y - bttns[0].anchoredPosition.y);
        Debug.Log("ButtonLenght:" + bttnLenght);
    }

    void Update()
    {
        for (int i = 0; i < bttnLenght; i++)
        {
            distReposition[i] = center.position.y - bttns[i].position.y;
            distance[i] = Mathf.Abs(distReposition[i]);

            if (distReposition[i] > border)
            {

                float curX = bttns[i].anchoredPosition.x;
                float curY = bttns[i].anchoredPosition.y;

                // Shifting by count times spacing moves a button one full list length; five
                // buttons 200 apart move by 1000 units.
                Vector2 newAnchoredPos = new Vector2(curX, curY + (bttnLenght * bttnDistance));

                bttns[i].anchoredPosition = newAnchoredPos;
                Debug.Log("ButtonLenght2:" + bttnLenght);
            }
            if (distReposition[i] < -border)
            {
                float curX = bttns[i].anchoredPosition.x;
                float curY = bttns[i].anchoredPosition.y;

                Vector2 newAnchoredPos = new Vector2(curX, curY - (bttnLenght * bttnDistance));

                bttns[i].anchoredPosition = newAnchoredPos;
                Debug.Log("ButtonLenght3:" + bttnLenght);
            }
        }
        float minDistance = Mathf.Min(distance);

        for (int a = 0; a < bttnLenght; a++)
        {
            // Tied distances all enable their ScrollRect, and the last tied index becomes the snap
            // target.
            if (minDistance == distance[a])
            {
                minButtonsNum = a;
                bttns[minButtonsNum].gameObject.GetComponent<ScrollRect>().enabled = true;
            }
            else {
                bttns[a].gameObject.GetComponent<ScrollRect>().enabled = false;
            }
        }
        if (!dragging)
        {
            LearpToBttn(-bttns[minButtonsNum].anchoredPosition.y);
        }

    }

    void LearpToBttn(float position)
    {
        // Each frame covers a frame-rate-scaled fraction of the remaining gap, so the motion slows
        // as the panel nears the target.
        float newY = Mathf.Lerp(panel.anchoredPosition.y, position, Time.deltaTime * force);
        Vector2 newPosition = new Vector2(panel.anchoredPosition.x, newY);

        panel.anchoredPosition = newPosition;
    }
    public void StartDrag()
    {
        dragging = true;
    }

    public void EndDrag()
    {
        dragging = false;
    }
}
