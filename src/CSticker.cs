using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Clase que maneja los datos de cada Figurita y realiza
/// metodos para realizar las actividades de cada Figurita como es la
/// busqueda de Figurtias, mostrarlas en la interfaz y realizarle
/// peticiones al servidor</summary>
public class CSticker {
	/// <summary>Objeto el cual maneja la informacion de cada figurita</summary>
	private StickerData stickerData;
	/// <summary>Objeto donde se despliega la textura de cada figurita </summary>
	private Image stickerObject;
	/// <summary> Canvas de la Figurita </summary>
	private GameObject canvasGO;

	/// <summary>Uso privado, evitar</summary>
	public Texture2D stickerTexture;
	
	/// <summary>
	/// Builds a sticker from an id only; the other fields stay at their defaults until
	/// LoadBasicInfo's callback fills them.
	/// </summary>
	public CSticker(int idSticker) 
	{
		stickerData = new StickerData();
		stickerData.id = idSticker;
	}

	/// <summary>
	/// Keeps the given StickerData by reference, so later callbacks change the caller's object too.
	/// </summary>
	public CSticker(StickerData stickerDataPreloaded) {
		stickerData = stickerDataPreloaded;
	}

	/// <summary> Constructor que al obtener la informacion de la figurita que 
	/// el servidor envia se asigna dicha informacion a cada Figurita </summary>
	/// <param name="stickerDataPreloaded">Datos de las Figuritas</param>
	/// <param name="pCanvasGO">Canvas de la Figurita</param>


	public CSticker (StickerData stickerDataPreloaded, GameObject pCanvasGO) {
		// The canvas is cleared and the button disabled before the download starts, so a reused
		// card never shows the previous sticker or takes a click while loading.
		canvasGO = pCanvasGO;
		stickerData = stickerDataPreloaded;
		canvasGO.transform.Find("StickerImage").GetComponent<RawImage>().texture = null;
		canvasGO.transform.Find("DownloadingIcon").gameObject.SetActive(true);
		canvasGO.transform.Find("StickerNumber").GetComponent<Text>().text = string.Empty;
		canvasGO.transform.Find("ComentsAmmount").GetComponent<Text>().text = string.Empty;
		canvasGO.transform.Find("LikesAmmount").GetComponent<Text>().text = string.Empty;
		 canvasGO.GetComponent<Button>().enabled = false;

        
		// Picks the card frame from probability 0 to 3; any other value leaves the frame texture
		// unchanged.
		switch (stickerData.probability.ToString())
        {
            case "0":
                pCanvasGO.GetComponent<UnityEngine.UI.RawImage>().texture = Resources.Load("B_luna") as Texture;
                break;
            case "1":
                pCanvasGO.GetComponent<UnityEngine.UI.RawImage>().texture = Resources.Load("B_bronce") as Texture;
                break;
            case "2":
                pCanvasGO.GetComponent<UnityEngine.UI.RawImage>().texture = Resources.Load("B_plata") as Texture;
                break;
            case "3":
                pCanvasGO.GetComponent<UnityEngine.UI.RawImage>().texture = Resources.Load("B_oro") as Texture;
                break;
        }

        // The number is shown at once so the card is labelled while the image is still
        // downloading.
        pCanvasGO.transform.FindChild("StickerNumber").GetComponent<Text>().text = "#" + stickerData.number.ToString();

		// Must run last: the image callback calls ShowSticker on canvasGO, which is assigned
		// above.
		GetStickerImage();
	}
	/// <summary> Obtener la informacion de la Figurita desde el servidor
	/// mediante su id</summary>
	public void LoadBasicInfo()
	{
		Request.DoOnServer(
			"api/v1/figuritas/fetchFiguritaData/" + stickerData.id.ToString(), 
			true, 
			CallbackFetchStickerData
		);
	}


	public void GetStickerImage()
	{
		// Clears the Content-Type header set by an earlier request before fetching the image URL.
		Request.SetHeader("Content-Type", string.Empty);
		// Fetches the image URL through the cache; the texture only reaches a canvas when the card
		// was built with one.
		Request.DoOnServerWithCache(
			stickerData.imagen, 
			CallbackGetStickerImage, 
			96
		);
	}

	/// <summary>Obtener los comentarios que existen de la figurita desde el
	/// servidor mediante su id</summary>
	public void LoadComments()
	{
		Request.DoOnServer(
			"api/v1/figuritas/fetchComments/" + stickerData.id.ToString(), 
			true, 
			CallbackFetchComments
		);
	}

	/// <summary>Marcar Figurita del usuario que sera su favorita</summary>
	 public void MarkAsFavorite()
	{
		Request.DoOnServer(
			"api/v1/user/marcar_favorita/" + stickerData.id.ToString(),
			true,
			CallbackMarcarFavorita);
	}
	/// <summary>Desmarcar Figurita que ya no sera favorita del usuario</summary>
	public void UnmarkAsFavorite()
	{
		Request.DoOnServer(
			"api/v1/user/desmarcar_favorita/" + stickerData.id.ToString(),
			true,
			CallbackDesmarcarFavorita);
	}
	/// <summary>Pegar la Figurita del usuario en su album</summary>
	public void StickTheSticker()
	{
		Request.DoOnServer(
			"api/v1/user/pegar_figurita/" + stickerData.id.ToString(), 
			true,
			CallbackPegarFigurita);
	}
	/// <summary> Mostrar Figurita en canvas</summary>
	public void ShowSticker(GameObject stickerCanvas)
	{
      	// A sticker built without a canvas reaches here with null, and Unity's null check on a
      	// destroyed GameObject also returns early.
      	if (!stickerCanvas) {
      		return;
      	}
        // Re-enables the button and hides the spinner only after the texture is set, undoing the
        // constructor's loading state.
        stickerCanvas.transform.Find("StickerImage").GetComponent<RawImage>().texture = stickerTexture;
        stickerCanvas.transform.Find("DownloadingIcon").gameObject.SetActive(false);
        stickerCanvas.transform.Find("StickerNumber").GetComponent<Text>().text = "#" + stickerData.number.ToString();
        stickerCanvas.transform.Find("ComentsAmmount").GetComponent<Text>().text = stickerData.commentsAmount.ToString();
        stickerCanvas.transform.Find("LikesAmmount").GetComponent<Text>().text = stickerData.likes.ToString();
        stickerCanvas.GetComponent<Button>().enabled = true;
	}
	/// <summary>Funcion que al resivir la informacion de la Figurita desde el
	/// servidor recibe dicha informacion para guardar dicha informacion </summary>
	private void CallbackFetchStickerData(WWW www) 
	{
		// On a failed request the existing data is kept unchanged and only the error is logged.
		if (string.IsNullOrEmpty(www.error)) {
			// Likes are rebuilt from scratch so a repeated fetch does not duplicate entries.
			stickerData.userLikes = new List<string>();

			JSONNode json = JSONNode.Parse(www.text);
			stickerData.id = json["id"].AsInt;
			stickerData.number = json["number"].AsInt;
			stickerData.imagen = json["image"].Value;
			stickerData.likes = json["likes"].AsInt;
			stickerData.commentsAmount = json["comments"].AsInt;
			stickerData.favorite = json["favorite"].AsBool;
			stickerData.pegada = json["pegada"].AsBool;
			stickerData.pageId = json["paginaId"].AsInt;
			stickerData.seccionId = json["seccionId"].AsInt;
			// A missing userLikes key has Count 0, so the list stays empty.
			for (int i = 0; i < json["userLikes"].Count; i++)
			{
				stickerData.userLikes.Add(json["userLikes"][i].Value);
			}
			stickerData.count = json["count"].AsInt;

		} else {
			Debug.LogError(www.error);
		}
	}

	private void CallbackGetStickerImage (WWW www)
	{
		if (string.IsNullOrEmpty(www.error)) {
          	stickerTexture = www.texture;
          	ShowSticker(canvasGO);
	    } else {
	        Debug.Log("Fallo");
	        Debug.LogError(www.error);
	    }
	}

	/// <summary>Funcion que al resivir comentarios por medio del servidor se 
	/// llena la lista de comentarios que tiene cada Figurita </summary>
	private void CallbackFetchComments(WWW www) 
	{
		if (string.IsNullOrEmpty(www.error)) {
			// Replaces the whole comment list on every successful fetch; a failed fetch keeps the
			// old list.
			stickerData.comments = new List<Comment>();
			JSONNode json = JSONNode.Parse(www.text);
			for(int i = 0; i < json.Count; i++)
			{
				Comment tmpComment = new Comment();
				tmpComment.author = new Author();
				tmpComment.id = json[i]["id"].AsInt;
				tmpComment.message = json[i]["message"].Value;
				tmpComment.author.id = json[i]["author"]["id"].AsInt;
				tmpComment.author.username = json[i]["author"]["username"].Value;
				tmpComment.author.gender = json[i]["author"]["gender"].Value;
				tmpComment.author.email = json[i]["author"]["email"].Value;
				tmpComment.author.image = json[i]["author"]["image"].Value;
				stickerData.comments.Add(tmpComment);

			}
		} else {
			Debug.LogError(www.error);
		}
	} 
	/// <summary>Funcion que recibe la informacion de la Figurita Favorita</summary>
	private void CallbackMarcarFavorita(WWW www)
	{
		if (string.IsNullOrEmpty(www.error)) {
			JSONNode json = JSONNode.Parse(www.text);
			string resultCode = json["resultCode"].Value;
				// Any result code other than the success code clears the favourite flag, so local
				// state follows the server answer, not the request.
				if (resultCode == "figurita.marcarOk") {
					stickerData.favorite = true;
				} 
				else {
					stickerData.favorite = false;
					Debug.Log(json["resultCode"].Value);
					Debug.Log("Algo Salio Mal");
				}
		} else {
			Debug.LogError(www.error);
		}
	}
	/// <summary>Funcion que recibe la informacion de la Figurita que ya no es 
	/// favorita</summary>
	private void CallbackDesmarcarFavorita(WWW www)
	{
		if (string.IsNullOrEmpty(www.error)) {
			JSONNode json = JSONNode.Parse(www.text);
			string resultCode = json["resultCode"].Value;
			// A failed unmark sets the flag back to favourite.
			if (resultCode == "figurita.desmarcarOk") {
				stickerData.favorite = false;
			} 
			else {
				stickerData.favorite = true;
				Debug.Log(json["resultCode"].Value);
				Debug.Log("Algo Salio Mal");
			}
		} else {
			Debug.LogError(www.error);
		}
	}
	/// <summary>Funcion que recibe la informacion de la Figurita Pegada por el
	/// usuario</summary>
	private void CallbackPegarFigurita(WWW www)
	{
		if (string.IsNullOrEmpty(www.error)) {
			JSONNode json = JSONNode.Parse(www.text);
			string resultCode = json["resultCode"].Value;
			// Only this exact code marks the sticker as stuck; the percentage is only logged.
			if (resultCode == "figurita.pegadaOk") {
				stickerData.pegada = true;
				Debug.Log(json["resultCode"].Value);
				Debug.Log(json["percentage"].Value);
			} 
			else {
				stickerData.pegada = false;
				Debug.Log(json["resultCode"].Value);
				Debug.Log("Algo Salio Mal");
			}
		} else {
			Debug.LogError(www.error);
		}
	}
	/// <summary> Funcion que inicializa los datos de las Figurtas  </summary>
	public void Awake()
	{
		// Resets all data, dropping the id and anything loaded before.
		stickerData = new StickerData();
		stickerData.comments = new List<Comment>();
		stickerData.userLikes = new List<string>();
	}
}
