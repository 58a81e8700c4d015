using UnityEngine;
using UnityEngine.UI;

public class BlackPanelPhoto : MonoBehaviour
{
    public Image perfilImg;
    private void Awake()
    {
        // Checks once a second, starting immediately, until a sprite is present.
        InvokeRepeating("SetImage", 0, 1);
    }

    void SetImage()
    {
        // Polls until the profile image has its picture, then copies it once.
        if (perfilImg.sprite != null)
        {
            GetComponent<RawImage>().texture = perfilImg.mainTexture;
            CancelInvoke("SetImage");
        }
    }
}
