/*
 * Drives a carousel-style menu: each frame it measures every button's distance from a center
 * point, enables and enlarges buttons within a threshold, fades and shrinks the rest, and records
 * a near button as current. It then reads the current button's section lock state to set its
 * interactability and fades a lock icon toward hidden or visible. Pickbutton copies the current
 * button's texture, label text and color into the selection display and hides the object it is
 * given.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonsMenuController : MonoBehaviour
{
    public RectTransform[] Buttons;
    public RectTransform center;
    public RectTransform stickerElegido;
    public RawImage stickerElegido2;
    public Image lockedAlbumIcon;
    public Text selectedTitle;
    
    public float alphaOffset;

    private Color opaque =new Color(1,1,1,1);
    private Color transparent = new Color(1,1,1,0);
    
    public float ZoomIn = 5;
    public float MinDistance = 0;

    public int current;

    public bool useCustomMinDistance = false;
    public float customMinDistanceScrWidthPercentage;

    bool unlockedSection;
    Color destColor;
    public float lerpSpeed;

    void Start() {
	    // The threshold scales with screen width; with ZoomIn 5 on a 1000-pixel-wide screen,
	    // buttons within 200 units of center count as near.
	    MinDistance = Screen.width / ZoomIn; 
    }


    void Update ()
    {
        for (int n = 0; n < Buttons.Length; n++)
        {
            float dist = (center.position - Buttons[n].position).magnitude;

            if (dist <= MinDistance)
            {
                Buttons[n].GetComponent<Button>().enabled = true;
                Buttons[n].GetComponent<Image>().raycastTarget = true;
                // If several buttons are within range, the highest index wins because later
                // iterations overwrite current.
                current = n;
            }
            else{
                Buttons[n].GetComponent<Image>().raycastTarget = false;
                Buttons[n].GetComponent<Button>().enabled = false;
            }
           
            Image[] imgs = Buttons[n].gameObject.GetComponentsInChildren<Image>();
            foreach(Image img in imgs)
            {
                if(img.gameObject.name != "Collider")
                {
                    // Alpha rises as distance shrinks: at dist equal to MinDistance it is 1.1
                    // before the offset, and at twice MinDistance it is 0.6; children named
                    // Collider keep their color.
                    float alpha = 0.1f + MinDistance / dist;
                    img.color = new Color(1, 1, 1, alpha + alphaOffset);
                }
            }

            // Scale stays within 0.5 to 1.1; at dist equal to MinDistance the raw value 1.5 is
            // clamped to 1.1.
            float scaleP = Mathf.Clamp(0.5f+(MinDistance / dist), 0.5f, 1.1f);
            Buttons[n].localScale = Vector3.one * scaleP;
            
            
        }

        if (Buttons.Length > 0)
        {
            if (Buttons[current].GetComponent<SeccionButtonInfo>())
            {
                unlockedSection = Buttons[current].GetComponent<SeccionButtonInfo>().unlockedSection;
                Buttons[current].GetComponent<Button>().interactable = unlockedSection;
                // Unlocked sections fade the lock icon out and locked ones fade it in; without
                // SeccionButtonInfo, destColor keeps its previous value.
                destColor = unlockedSection ? transparent : opaque;
            }
            if (lockedAlbumIcon) {
                lockedAlbumIcon.color = Color.Lerp(lockedAlbumIcon.color, destColor, Time.deltaTime * lerpSpeed);
            }
        }
    }

    public void Pickbutton(GameObject btn)
    {
        // Any exception, such as a missing component, is logged rather than propagated.
        try
        {
            stickerElegido2.transform.parent.parent.GetComponent<RawImage>().texture = Buttons[current].GetComponent<Image>().mainTexture;
            selectedTitle.text = Buttons[current].GetComponentInChildren<Text>().text;
            selectedTitle.color = Buttons[current].GetComponentInChildren<Text>().color;

            // Only the button named Perfil shows the sticker's parent object.
            if (Buttons[current].name != "Perfil")
            {
                stickerElegido2.transform.parent.gameObject.SetActive(false);
            }
            else {
                stickerElegido2.transform.parent.gameObject.SetActive(true);
            }
            btn.SetActive(false);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("ERROR!: " + ex.Message);
        }

    }
}
