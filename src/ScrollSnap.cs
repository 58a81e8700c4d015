 /*
  * Keeps a row of buttons scrolling as an endless loop and snaps the panel to the button nearest a
  * center marker. Initialize sizes the distance arrays and measures the button spacing. Every
  * frame, Update moves buttons that drift past the border to the other end and finds the nearest
  * one. Unless the dragging flag set by StartDrag and cleared by EndDrag is on, it then eases the
  * panel toward that button.
  */
 using UnityEngine;
 using UnityEngine.UI;
 
 public class ScrollSnap : MonoBehaviour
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
     int minButtonsNum;
     int bttnLenght;
 
    private void Start()
    {       
        Initialize();
    }

    public void Initialize()
     {
         if(bttns.Length == 0)
         {
             return;
         }

         bttnLenght = bttns.Length;
         // Wrap threshold in screen pixels; for example, 4 buttons on a 1000-pixel-wide screen
         // give 1000*0.75 + 100*3 = 1050.
         border = (int)(Screen.width*(1-1f/bttnLenght) + Screen.width * 0.1f * (bttnLenght-1));
         distance = new float[bttnLenght];
         distReposition = new float[bttnLenght];
         // Spacing comes from the first two buttons, so at least two are needed here.
         bttnDistance = (int)Mathf.Abs(bttns[1].anchoredPosition.x - bttns[0].anchoredPosition.x);
     }
     private void Update()
     {
        if(bttns.Length == 0)
           {
               return;
           }

        for(int i = 0; i < bttnLenght; i++)
        {
            distReposition[i] = center.position.x - bttns[i].position.x;
            distance[i] = Mathf.Abs(distReposition[i]);

            if(distReposition[i] > border)
            {
                Vector2 curPos = bttns[i].anchoredPosition;
                // Shifting by the count times the spacing moves the button one full row width, so
                // it lands beyond the far end of the row.
                Vector2 newPos = new Vector2(curPos.x + bttnLenght * bttnDistance,curPos.y);
                bttns[i].anchoredPosition = newPos;
            }
            if(distReposition[i] < -border)
            {
                Vector2 curPos = bttns[i].anchoredPosition;
                Vector2 newPos = new Vector2(curPos.x - bttnLenght * bttnDistance,curPos.y);
                bttns[i].anchoredPosition = newPos;
            }
        }
        float minDistance = Mathf.Min(distance);

        for(int i = 0; i < bttnLenght; i++)
        {
            // On a tie the later index wins.
            if(minDistance == distance[i])
            {
                minButtonsNum = i;
            }
        }
        // Once let go, the panel eases to the nearest button.
        if(!dragging)
        {
            LearpToBttn(-bttns[minButtonsNum].anchoredPosition.x);
        }
    }
    void LearpToBttn(float position)
    {
        // Each frame covers deltaTime*force of the remaining gap, e.g. 0.02*10 = 20%, so the
        // motion slows near the target.
        float newPos = Mathf.Lerp(panel.anchoredPosition.x,position,Time.deltaTime * force);
        Vector2 newVector = new Vector2(newPos,panel.anchoredPosition.y);
        panel.anchoredPosition = newVector;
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
