/*
 * Keeps a row of buttons scrolling in a loop and snaps the one nearest a center marker into place.
 * Each frame, Update measures each button's horizontal offset from the center and moves any button
 * past `border` by the full row length to the other end, so the row wraps around. Update then
 * picks the closest button and, unless a drag is under way, eases the panel toward it. Initialize
 * must run after `bttns` is filled, because it sizes the distance arrays and reads the spacing
 * from the first two buttons.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class AlbumScrollSnap : MonoBehaviour
{
    public RectTransform panel;
    public RectTransform[] bttns;
    public RectTransform center;

    public int border;
    public float force;
    float[] distance;
    float[] distReposition;
    bool dragging = false;
    int bttnDistance;
    int nearestButtonIndex;
    int bttnLenght;

    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        if (bttns.Length == 0) { return; }
        bttnLenght = bttns.Length;

        // Overwrites any inspector value. For example, a screen 1000 wide with 3 buttons gives
        // 1000*(2/3) + 1000*0.1*2 = 866.67, truncated to 866.
        border = (int)(Screen.width * (1f - 1f / bttnLenght) + Screen.width * 0.1f * (bttnLenght - 1));

        distance = new float[bttnLenght];
        distReposition = new float[bttnLenght];
        if (bttns.Length > 1)
        {
            // Spacing is read from the first pair only, so the buttons are taken as evenly spaced.
            // With one button it stays 0, and wrapping then shifts by 0.
            bttnDistance = (int)Mathf.Abs(bttns[1].anchoredPosition.x - bttns[0].anchoredPosition.x);
        }
    }

    void Update ()
    {
        if (bttns.Length == 0) { return; }

        for ( int i = 0; i < bttnLenght; i++)
        {
            distReposition[i] = center.position.x - bttns[i].position.x;
            distance[i] = Mathf.Abs(distReposition[i]);


            // A positive offset means the button lies left of the center. It jumps right by count
            // times spacing: 3 buttons 550 apart move 1650.
            if (distReposition[i] > border)
            {
                var curPos = bttns[i].anchoredPosition;
                var newPos = new Vector2(curPos.x + (bttnLenght * bttnDistance), curPos.y);
                bttns[i].anchoredPosition = newPos;
            }

            if (distReposition[i] < -border)
            {
                var curPos = bttns[i].anchoredPosition;
                var newPos = new Vector2(curPos.x - (bttnLenght * bttnDistance), curPos.y);
                bttns[i].anchoredPosition = newPos;
            }
        }

        float minDistance = Mathf.Min(distance); // get the min distance

        for (int i = 0; i < bttnLenght; i++)
        {
            // On equal distances the last matching index wins, since the loop keeps overwriting.
            if (minDistance == distance[i])
            {
                nearestButtonIndex = i;
            }
        }

        if (!dragging)
        {
            // Easing the panel to the negative of the button's anchored x cancels the button's
            // offset inside the panel. A button at 550 pulls the panel toward -550.
            LearpToBttn(-bttns[nearestButtonIndex].anchoredPosition.x);
        }
    }


    void LearpToBttn (float position)
    {
        // Mathf.Lerp clamps t to 1. With force 10 at 60 fps, t is about 0.17, so each frame closes
        // about a sixth of the remaining gap.
        float newX = Mathf.Lerp(panel.anchoredPosition.x, position, Time.deltaTime * force);
        Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y);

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
