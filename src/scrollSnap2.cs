/*
 * Sets up a button list at Start. The border is 55% of the screen width, one array slot is made
 * per button, and the vertical spacing of the first two buttons is measured.
 */
using UnityEngine;
using UnityEngine.UI;

public class scrollSnap2 : MonoBehaviour
{
    public RectTransform panel;
    public RectTransform[] bttns;
    public RectTransform center;
    public int border;
    public float force;
    private float[] distance;
    private float[] distReposition;
    private bool dragging = false;
    private int bttnDistance;
    private int minButtonsNum;
    private int bttnLenght;

    void Start()
    {
        border = (int)(Screen.width*0.55f);
        bttnLenght = bttns.Length;
        distance = new float[bttnLenght];
        distReposition = new float[bttnLenght];
        // Needs at least two buttons; buttons at y 0 and -150 give a spacing of 150.
        bttnDistance = (int)Mathf.Abs(bttns[1].anchoredPosition.y - bttns[0].anchoredPosition.y);
        Debug.Log("ButtonLenght:" + bttnLenght);
    }
}
