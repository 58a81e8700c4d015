using UnityEngine;
using UnityEngine.UI;

public class BlackPanelPhoto : MonoBehaviour
{
    public Image perfilImg;
    private void Awake()
    {
        InvokeRepeating("SetImage", 0, 1);
    }

    void SetImage()
    {
        if (GetComponent<RawImage>() != perfilImg)
        {
            GetComponent<RawImage>().texture = perfilImg.mainTexture;
            CancelInvoke("SetImage");
        }
    }
}
