/*
 * Shows one album section on a button: the name in the current language, the completion text and
 * fill, and a lock icon; it also fetches the section image. Press opens the section: it flags the
 * BackBtnFixAlbum manager, shows the loader, hides the filter menu and asks AlbumUI to load the
 * section's pages by id. The manager is found by name in Start, so Press relies on Start having
 * run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 0618

public class SeccionButtonInfo : MonoBehaviour
{
    BackBtnFixAlbum manager;
    public Text name;
    public Text percentage;
    public Image image;
    public Image relleno;
    public Image lockedIcon;
    public bool unlockedSection;

    SeccionesData miData;


    void Start()
    {
        manager = GameObject.Find("Managger").GetComponent<BackBtnFixAlbum>();
    }

    public void SetInfo(SeccionesData seccionData)
    {
        percentage.text = seccionData.completed_percentage + "%";
        if (LanguageManager.languageID == (int)SystemLanguage.Portuguese)
        {
            name.text = seccionData.name_br;
        }
        else
        {
            name.text = seccionData.name_es;
        }
        // Text "40" fills to 0.4.
        relleno.fillAmount = (float.Parse(seccionData.completed_percentage) / 100);
        this.miData = seccionData;
        // Convert.ToBoolean on a string accepts "True" or "false" in any case and throws
        // FormatException on other text.
        unlockedSection = System.Convert.ToBoolean(miData.unblocked);
        lockedIcon.gameObject.SetActive(!unlockedSection);
        
        // The Content-Type header is set to empty before the image request.
        Request.SetHeader("Content-Type", string.Empty);
        Request.DoOnServerWithCache(seccionData.image, GetImageCallback);
    }

    void GetImageCallback(WWW www)
    {

        if (string.IsNullOrEmpty(www.error))
        {
            if (image != null)
            {
                // The texture goes straight onto the CanvasRenderer, not into the Image's sprite.
                image.gameObject.GetComponent<CanvasRenderer>().SetTexture(www.texture);
            }
        }
        else
        {
            Debug.LogError(www.error);
        }
    }

    IEnumerator GetImage( string url)
    {
        url = Request.server + url;

        WWW www = new WWW(url);
        yield return www;
        if(string.IsNullOrEmpty(www.error))
        {
            this.image.gameObject.GetComponent<CanvasRenderer>().SetTexture(www.texture);
        }
        else
        {
            Debug.LogError(www.error);
        }
    }

    public void Press()
    {
#pragma warning disable
        manager.specificAlbumSelected = true;
        Loader.InstanceLoader();
        if (StickerManager.instance)
            StickerManager.instance.ShowFilterMenu(false);
        // The section id arrives as text and is parsed here; non-numeric text throws.
        AlbumUI.Instance.GetPages(int.Parse(miData.id));
    }
}
