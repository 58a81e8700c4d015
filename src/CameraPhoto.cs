/*
 * Shows a live webcam feed on this object's Image, switches between the first two camera devices,
 * and saves a snapshot as a PNG profile picture. Start must finish first, because it creates the
 * WebCamTexture and the device list that every other method uses. DoPhoto reads the current frame,
 * turns it upright and writes it to ProfilePic_01.png in Application.persistentDataPath. It then
 * stops the camera until CanTakePhoto restarts it.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CameraPhoto : MonoBehaviour
{


    WebCamTexture webCamTexture;

    public RectTransform rawImageTransform;

    private Image image;

    bool photoTaken = false;

    bool frontCamera = false;

    WebCamDevice[] devices;

    private IEnumerator Start()
    {
        devices = WebCamTexture.devices;

        image = GetComponent<Image>();
        webCamTexture = new WebCamTexture();
        image.material.mainTexture = webCamTexture;
        webCamTexture.Play();
        // Until the camera delivers its first frame the texture reports a 16x16 placeholder, so the
        // width and height are read only once it is larger.
        yield return new WaitUntil(() => webCamTexture.width > 16);
        float currentAspectRatio = (float)webCamTexture.width / webCamTexture.height;
        Vector2 v = rawImageTransform.sizeDelta;
        // Width is derived from the fixed height so the preview keeps the feed's aspect ratio; a
        // 1280x720 feed in a rect 400 high gives a width of about 711.
        v.x = v.y * currentAspectRatio;
        rawImageTransform.sizeDelta = v;
    }

    private void OnEnable()
    {
        if (webCamTexture  != null)
            webCamTexture.Play();
    }

    public void DOChangeCamera()
    {
        StartCoroutine("ChangeCamera");
    }

    IEnumerator ChangeCamera()
    {

        // With only one device the toggle does nothing. frontCamera records which index is active,
        // and the preview is turned -90 degrees for device 0 and +90 degrees for device 1.
        if (devices.Length > 1)
        {
            webCamTexture.Stop();
            yield return new WaitForSeconds(2);
            if (frontCamera)
            {
                webCamTexture.deviceName = devices[0].name;
                rawImageTransform.rotation = Quaternion.Euler(0, 0, -90);
                frontCamera = false;
            }
            else
            {
                webCamTexture.deviceName = devices[1].name;
                rawImageTransform.rotation = Quaternion.Euler(0, 0, +90);
                frontCamera = true;
            }

            webCamTexture.Play();
        }

    }

    public void CanTakePhoto()
    {
        webCamTexture.Play();
        photoTaken = false;
    }

    public void DoPhoto()
    {
        StartCoroutine("TakePhoto");
    }

    IEnumerator TakePhoto()
    {
        yield return new WaitForEndOfFrame();

        Texture2D photo = new Texture2D(webCamTexture.width, webCamTexture.height);

        Color[] pix = webCamTexture.GetPixels();
        // Reversing the whole pixel array turns the back-camera image half a turn. The
        // front-camera image is left as it is before the quarter turn applied below.
        if (!frontCamera)
        {
            System.Array.Reverse(pix, 0, pix.Length);
        }

        photo.SetPixels(pix);

        photo.Apply();

        photo = rotateTexture(photo);

        byte[] bytes = photo.EncodeToPNG();

        File.WriteAllBytes(Application.persistentDataPath + "/ProfilePic_01.png", bytes);
        photoTaken = true;

        webCamTexture.Stop();
    }

    public Texture2D rotateTexture(Texture2D image)
    {
        Texture2D rotImage = new Texture2D(image.height, image.width, image.format, false);

        Color32[] tex = image.GetPixels32();

        tex = rotateTextureGrid(tex, image.width, image.height);

        rotImage.SetPixels32(tex);
        rotImage.Apply();

        return rotImage;
    }

    public Color32[] rotateTextureGrid(Color32[] tex, int wid, int hi)
    {
        Color32[] ret = new Color32[wid * hi];

        for (int y = 0; y < hi; y++)
        {
            for (int x = 0; x < wid; x++)
            {
                // Source pixel (x, y) lands at row x, column hi-1-y of a result that is hi wide.
                // With wid 2 and hi 3, (0,0) goes to index 2 and (1,0) goes to index 5.
                ret[((hi - 1) - y) + (x * hi)] = tex[x + (y * wid)];
            }
        }
        return ret;
    }
}
