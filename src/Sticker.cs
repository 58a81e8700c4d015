/*
 * Builds one sticker's state from a StickerData record and keeps a UI holder object in step with
 * server replies. The holder constructor first resets the holder: no image, the downloading icon
 * on, empty number, comment and like texts, and its button off. It then picks which requests to
 * send from the active scene, the pegada flag and the holder's visible flag. Replies come back
 * through the callbacks: the data callback refills stickerData and asks for the image if the
 * holder still shows none. The image callback stores the texture and calls ShowSticker, which
 * fills the holder and turns its button back on, while the favorite and stick replies only change
 * flags in stickerData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SimpleJSON;

// THIS CLASS INPUTS THE RESULT OF THE JSON REQUEST TO GET THE STICKER'S INFORMATION AND DOWNLOAD THE ASOCIATED SPRITE
[System.Serializable]
public class Sticker {

	/// <summary>
	/// Every request, callback and getter reads or writes this one object; the preloaded
	/// constructors keep the caller's object rather than a copy of it.
	/// </summary>
	private StickerData stickerData;	// The JSON string of data converted to this object

	public Sprite stickerImage;
    public bool special;
    public bool visible;

    GameObject canvasGO;
    public Texture2D stickerTexture;
	
	public Sticker(int idSticker){
		stickerData = new StickerData();

		// canvasGO stays null and visible stays false here, so CallbackFetchStickerData will not
		// apply the data reply unless visible is set afterwards.
		stickerData.id = idSticker;
		LoadBasicInfo();
        LoadStickerImage();
    }

    //Setea la informacion necesaria del sticker por medio de el objeto stickerData que recibe como param
    public Sticker(StickerData stickerDataPreloaded)
    {
       // With no holder and visible false, only the image is requested, and ShowSticker's null
       // check drops its result.
       stickerData = stickerDataPreloaded;
       LoadStickerImage();
    }

    public Sticker(StickerData stickerDataPreloaded, GameObject stickerCanvasGo, bool specialHolder = false)
    {
        // A null record leaves the object with no data and no canvas, and nothing on the holder is
        // reset.
        if (stickerDataPreloaded == null)
            return;

        stickerData = stickerDataPreloaded;
        canvasGO = stickerCanvasGo;
        special = specialHolder;

        //Seteo en el holder si es especial y si esta pegado
        stickerCanvasGo.GetComponent<StickerHolder>().specialSticker = special;
        // pasted mirrors pegada as it was at construction; later stick replies change only
        // stickerData.
        stickerCanvasGo.GetComponent<StickerHolder>().pasted = stickerData.pegada;


        //Seteo visibilidad defualt para stickers pegados
        canvasGO.transform.Find("StickerImage").GetComponent<RawImage>().texture = null;
        // Placeholder state that ShowSticker undoes once the image arrives.
        canvasGO.transform.Find("DownloadingIcon").gameObject.SetActive(true);


        //Seteo visibilidad defualt para stickers especiales (numero)
        if (!specialHolder) canvasGO.transform.Find("StickerNumber").GetComponent<Text>().text = string.Empty;
        else canvasGO.transform.Find("StickerNumberHolder").GetComponentInChildren<Text>().text = string.Empty;
        //Seteo visibilidad defualt para comentarios y likes
        canvasGO.transform.Find("ComentsAmmount").GetComponent<Text>().text = string.Empty;
        canvasGO.transform.Find("LikesAmmount").GetComponent<Text>().text = string.Empty;

        //Oculto el like
        if (SceneManager.GetActiveScene().name != "Desafios" && SceneManager.GetActiveScene().name != "Intercambios" && SceneManager.GetActiveScene().name != "MyFriends")
            GameObject.Find("Canvas").GetComponent<StickerManager>().SetStickerLikeStatus(canvasGO, false);

        // Stays off until ShowSticker enables it, so the holder cannot be clicked while it still
        // shows the placeholder.
        canvasGO.GetComponent<Button>().enabled = false;

        //Cambio el tipo de marco para los especiales
        if (special)
        {
            // probability is matched as text: 0 to 3 pick the luna, bronce, plata and oro frames
            // from Resources, and any other value leaves the frame untouched; the RawImage is
            // searched from the holder's parent upward, the parent included.
            switch (stickerData.probability.ToString())
            {
                case "0":
                    canvasGO.transform.parent.gameObject.GetComponentInParent<RawImage>().texture = Resources.Load("B_luna") as Texture;
                    break;
                case "1":
                    canvasGO.transform.parent.gameObject.GetComponentInParent<RawImage>().texture = Resources.Load("B_bronce") as Texture;
                    break;
                case "2":
                    canvasGO.transform.parent.gameObject.GetComponentInParent<RawImage>().texture = Resources.Load("B_plata") as Texture;
                    break;
                case "3":
                    canvasGO.transform.parent.gameObject.GetComponentInParent<RawImage>().texture = Resources.Load("B_oro") as Texture;
                    break;
            }
        }

        // visible is read from the holder before LoadBasicInfo because CallbackFetchStickerData
        // ignores replies while it is false. In Album both requests are sent; in other scenes the
        // image is requested only for pasted stickers and the data only for visible holders.
        if (SceneManager.GetActiveScene().name == "Album")
        {
            visible = stickerCanvasGo.GetComponent<StickerHolder>().visible;
            LoadStickerImage();
            LoadBasicInfo();
        }else
        {
            if (stickerData.pegada)
            {
                LoadStickerImage();
            }
            visible = stickerCanvasGo.GetComponent<StickerHolder>().visible;
            if (visible) LoadBasicInfo();
        }
    }

	public Sprite GetStickerImage(){
		return stickerImage;
	}

    /// <summary>
    /// Same mapping as the constructor's frame switch; any probability outside 0 to 3 returns null,
    /// and ShowSticker assigns that null to the holder, clearing its frame.
    /// </summary>
    public Texture GetStickerBorder()
    {
        Texture tmpBorder = null;
        switch (stickerData.probability.ToString())
        {
            case "0":
                tmpBorder = Resources.Load("B_luna") as Texture;
                break;
            case "1":
                tmpBorder = Resources.Load("B_bronce") as Texture;
                break;
            case "2":
                tmpBorder = Resources.Load("B_plata") as Texture;
                break;
            case "3":
                tmpBorder = Resources.Load("B_oro") as Texture;
                break;
        }

        return tmpBorder;
    }

    public string GetStickerID(){
		return stickerData.id.ToString();
	}
	public string GetStickerNumber(){
		return stickerData.number.ToString();
	}
	public string GetStickerCommentsAmount(){
		return stickerData.commentsAmount.ToString();
	}
	public string GetStickerLikes(){
		return stickerData.likes.ToString();
	}

    public bool GetStickerPegadoState()
    {
        return stickerData.pegada;
    }

    #region New Stuff

    //La siguiente funcion pide el JSON de la informacion del Sticker antes que nada para obtener informacion mas basica
    //Para poder realizar los siguientes pedidos
    //Sticker Images
    //Stickers Comments
    //Other important comments...
    void LoadBasicInfo()
    {
        // The two calls differ only in the flag passed to Request.DoOnServer, which is true for
        // ids listed in StickerManager.IdsRecienPegados.
        if (StickerManager.IdsRecienPegados.Contains(stickerData.id)){
            Request.DoOnServer("api/v1/figuritas/fetchFiguritaData/" + stickerData.id, true, CallbackFetchStickerData);
        }else{
            Request.DoOnServer("api/v1/figuritas/fetchFiguritaData/" + stickerData.id, false, CallbackFetchStickerData);
            }


    }

    public void LoadStickerImage()
    {
        // The id-only and data-only constructors give no canvas; the image is still fetched.
        if (canvasGO) canvasGO.SetActive(true);
        // Reactivating the holder first undoes the SetActive(false) that CallbackGetStickerImage
        // applies after an HTML reply, so a later retry can show the image.
        Request.DoOnServerWithCache(stickerData.imagen, CallbackGetStickerImage, 96);
    }

    void LoadComments()
    {
        Request.DoOnServer("api/v1/figuritas/fetchComments/" + stickerData.id, true, CallbackFetchComments);
    }

    public void MarkAsFavorite()
    {
        Request.DoOnServer("api/v1/user/marcar_favorita/" + stickerData.id, true, CallbackMarcarFavorita);
    }

    public void UnmarkAsFavorite()
    {
        Request.DoOnServer("api/v1/user/desmarcar_favorita/" + stickerData.id, true, CallbackDesmarcarFavorita);
    }

    /// <summary>
    /// Only stickerData reflects the reply; the holder's pasted flag is not touched.
    /// </summary>
    public void StickTheSticker()
    {
        Request.DoOnServer("api/v1/user/pegar_figurita/" + stickerData.id, true, CallbackPegarFigurita);
    }

    #region CALLBACKS

    void CallbackFetchStickerData(WWW www)
    {
        if (string.IsNullOrEmpty(www.error) && visible)
        {
            // A new list each time, so a repeated fetch replaces the user likes instead of
            // appending to them.
            stickerData.userLikes = new List<string>();
            JSONNode info = JSON.Parse(www.text);

            stickerData.id = info["id"].AsInt;
            stickerData.number = info["number"].AsInt;
            stickerData.imagen = info["image"].Value;
            stickerData.likes = info["likes"].AsInt;
            stickerData.commentsAmount = info["comments"].AsInt;
            stickerData.favorite = info["favorite"].AsBool;
            stickerData.pegada = info["pegada"].AsBool;
            stickerData.pageId = info["paginaId"].AsInt;
            stickerData.seccionId = info["seccionId"].AsInt;
            // probability later decides the frame chosen by GetStickerBorder.
            stickerData.probability = info["probability"].AsInt;

            for (int i = 0; i < info["userLikes"].Count; i++)
            {
                stickerData.userLikes.Add(info["userLikes"][i].Value);
            }

            stickerData.count = info["count"].AsInt;

            // Only ShowSticker sets the holder's image texture, so null here means no image has
            // been shown yet; this also covers non-Album holders that skipped the image request
            // because the sticker was not pasted.
            if (canvasGO.transform.Find("StickerImage").GetComponent<RawImage>().texture==null) LoadStickerImage();
            
        }
        else
        {
            Debug.LogError(www.error);
        }
    }

    void CallbackGetStickerImage(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            // A reply containing an HTML doctype is taken as a page rather than an image, so the
            // holder is hidden instead of filled.
            if (!www.text.Contains("!DOCTYPE html"))
            {
                // The texture is also kept on StickerManager.instance.testImage.
                StickerManager.instance.testImage = www.texture;
                stickerTexture = www.texture;
                // ShowSticker returns at once when canvasGO is null, as with the id-only and
                // data-only constructors.
                ShowSticker(canvasGO);
            }
            else if (canvasGO) {
                canvasGO.SetActive(false);
            }
        }
        else
        {
            Debug.Log("Fallo");
            Debug.LogError(www.error);
        }
    }

    //Hace visible la figurita con los datos pedidos
    public void ShowSticker(GameObject stickerCanvas)
    {
        // Unity's bool check is also false for a destroyed object, so a holder destroyed before
        // the download finishes is skipped.
        if (!stickerCanvas) return;
        stickerCanvas.GetComponent<RawImage>().texture = GetStickerBorder();
        stickerCanvas.transform.Find("StickerImage").GetComponent<RawImage>().texture = stickerTexture;
        stickerCanvas.transform.Find("DownloadingIcon").gameObject.SetActive(false);

        if (special)
        {
            // Special holders keep the number in a child Text of StickerNumberHolder and ordinary
            // ones in StickerNumber, the same fields the constructor blanked; number 17 shows as
            // "#17".
            stickerCanvas.transform.Find("StickerNumberHolder").GetComponentInChildren<Text>().text = "#" + stickerData.number;
        }
        else
        {
            stickerCanvas.transform.Find("StickerNumber").GetComponent<Text>().text = "#" + stickerData.number;
        }

        stickerCanvas.transform.Find("ComentsAmmount").GetComponent<Text>().text = stickerData.commentsAmount.ToString();
        stickerCanvas.transform.Find("LikesAmmount").GetComponent<Text>().text = stickerData.likes.ToString();

        // Same scene rule as the constructor, now applying stickerData.favorite instead of
        // clearing it.
        if (SceneManager.GetActiveScene().name != "Desafios" && SceneManager.GetActiveScene().name != "Intercambios" && SceneManager.GetActiveScene().name != "MyFriends")
            GameObject.Find("Canvas").GetComponent<StickerManager>().SetStickerLikeStatus(canvasGO, stickerData.favorite);

        stickerCanvas.GetComponent<Button>().enabled = true;

    }


    void CallbackFetchComments(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            // The list is replaced and later handed to the holder, whose AddCommentsToStickerData
            // writes it into dic under the holder's current holderID, so that entry must exist.
            stickerData.comments = new List<Comment>();
            JSONNode comments = JSON.Parse(www.text);
            for (int i = 0; i < comments.Count; i++)
            {
                Comment commentsTmp = new Comment();
                Author authorTmp = new Author();

                commentsTmp.id = comments[i]["id"].AsInt;
                commentsTmp.message = comments[i]["message"].Value;
                authorTmp.id = comments[i]["author"]["id"].AsInt;
                authorTmp.username = comments[i]["author"]["username"].Value;
                authorTmp.gender = comments[i]["author"]["gender"].Value;
                authorTmp.email = comments[i]["author"]["email"].Value;
                authorTmp.image = comments[i]["author"]["image"].Value;

                commentsTmp.author = authorTmp;

                stickerData.comments.Add(commentsTmp);


            }

            //Actualizo la informaci칩n de comentarios despues de cargar la figurita
            if (canvasGO && stickerData.comments != null) canvasGO.GetComponent<StickerHolder>().AddCommentsToStickerData(stickerData.comments);

        } else {
            Debug.LogError(www.error);
        }
    }

    void CallbackMarcarFavorita(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            JSONNode json = JSON.Parse(www.text);
            // Any result code other than figurita.marcarOk sets favorite to false; a transport
            // error leaves it unchanged.
            if (json["resultCode"].Value == "figurita.marcarOk")
            {
                //Actualizo data en el objeto y el holder al momento para que las acciones del user perduren hasta hacia atras
                stickerData.favorite = true;
            }
            else
            {
                stickerData.favorite = false;
                Debug.Log(json["resultCode"].Value);
                Debug.Log("Algo Salio Mal");
            }
        }
        else
        {
            Debug.LogError(www.error);
        }

    }

    void CallbackDesmarcarFavorita(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            JSONNode json = JSON.Parse(www.text);
            // Any result code other than figurita.desmarcarOk sets favorite back to true; a
            // transport error leaves it unchanged.
            if (json["resultCode"].Value == "figurita.desmarcarOk")
            {
                stickerData.favorite = false;
            }
            else
            {
                stickerData.favorite = true;
                Debug.Log(json["resultCode"].Value);
                Debug.Log("Algo Salio Mal");
            }
        }
        else
        {
            Debug.LogError(www.error);
        }

    }
    void CallbackPegarFigurita(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            JSONNode json = JSON.Parse(www.text);
            // recienPegada is set for every reply that arrives without a transport error, whatever
            // its result code; only pegada depends on figurita.pegadaOk.
            stickerData.recienPegada = true;
            if (json["resultCode"].Value == "figurita.pegadaOk")
            {
                stickerData.pegada = true;
            }
            else
            {
                stickerData.pegada = false;
                Debug.Log(json["resultCode"].Value);
                Debug.Log("Algo Salio Mal");
            }

        }
        else
        {
            Debug.LogError(www.error);
        }



    }
#endregion






    #endregion
}
