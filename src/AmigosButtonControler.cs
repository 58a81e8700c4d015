/*
 * Each frame fades and scales every button by its distance from the center transform, so the
 * button nearest the center looks largest and most opaque.
 */
using UnityEngine;
using UnityEngine.UI;
public class AmigosButtonControler : MonoBehaviour
{

    public RectTransform[] Buttons;
    public RectTransform center;
    public float alphaOffset;
    public float MinDistance;

    public int current;

    public float ZoomIn=5;
    public bool useCustomMinDistance;
    public float customMinDistanceScrWidthPercentage;
    void Start() {

        MinDistance = (Screen.width/ZoomIn);
    }

    void Update()
    {

        for (int i = 0; i < Buttons.Length; i++)
        {
            float d = (center.position - Buttons[i].position).magnitude;

            Image[] images = Buttons[i].gameObject.GetComponentsInChildren<Image>();
            float scaleSize;

            foreach (Image image in images)
            {
                // With a 1080-pixel-wide screen and ZoomIn 5, MinDistance is 216. A button 432
                // units away gets ratio 0.5, alpha 0.6 plus alphaOffset and scale 1.0. At 216
                // units the scale of 1.5 is clamped to 1.1.
                float opacity = 0.1f + (MinDistance / d);
                image.color = new Color(1, 1, 1, opacity + alphaOffset);
            }
            scaleSize= Mathf.Clamp(0.5f + (MinDistance / d), 0.5f, 1.1f);
            Buttons[i].localScale = Vector3.one * scaleSize;
        }


    }

}
