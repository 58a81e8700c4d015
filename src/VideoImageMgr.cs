/*
 * Shows the current video frame from a MediaPlayerCtrl on a UI Image, a RawImage or both, reading
 * the texture every frame. The Image gets a new sprite each frame, while the RawImage takes the
 * texture itself. With preserveAspectRatio, each target's x scale becomes width divided by height.
 * OnDisable clears the sprite and texture from both targets.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoImageMgr : MonoBehaviour
{
    public Image img;
    public RawImage rawImg;
    public bool preserveAspectRatio;
    public MediaPlayerCtrl mediaPlayerCtrl;
    private Sprite spr;
    private Vector2 pivot = new Vector2(0.5f, 0.5f);
    private Texture2D tex;
    private float aspectRatio;
    private Vector3 modScale;

    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        tex = mediaPlayerCtrl.GetVideoTexture();
        // With no texture the frame is skipped and the last image shown stays in place.
        if (tex)
        {
            if (preserveAspectRatio)
            {
                // A 1920x1080 texture gives about 1.78, so the x scale becomes 1.78 with y and z
                // at 1, relative to the rect's own size.
                aspectRatio = ((float)tex.width) / tex.height;
                modScale = new Vector3(aspectRatio, 1.0f, 1.0f);
            }
            if (img)
            {
                // A new Sprite is built on each frame that the texture exists; the one before goes.
                if (spr)
                {
                    Destroy(spr);
                }
                spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot);
                img.overrideSprite = spr;
                if (preserveAspectRatio)
                {
                    img.rectTransform.localScale = modScale;
                }
            }
            if (rawImg)
            {
                rawImg.texture = tex;
                if (preserveAspectRatio)
                {
                    rawImg.rectTransform.localScale = modScale;
                }
            }
        }
    }

    void OnDisable()
    {
        if (img)
        {
            img.overrideSprite = null;
        }
        if (rawImg)
        {
            rawImg.texture = null;
        }
    }
}
