#region Libraries
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
#endregion

/// <summary>
/// Holds one page's data and its stickers, keyed by sticker id.
/// </summary>
public class CPage : MonoBehaviour 
{
	private PageInfo pageData;
	private Dictionary<int, CSticker> stickers = new Dictionary<int, CSticker>();
	private bool debugFlag = true;

	#region Constructor
	/// <summary>
	/// <para>Constructor.- CPage </para>
	/// <para>Pre-Cond.- Only the ID of the page is kept; the page data is requested later through LoadBasicInfo.</para>
	/// </summary>
	public CPage(int idPage)
	{
		pageData = new PageInfo();
		pageData.id = idPage;
	}

	/// <summary>
	/// <para>Constructor.- CPage </para>
	/// <para>Pre-Cond.- If the page info is preloaded the whole process is avoided and jus the page data is kept in the attribute.</para>
	/// </summary>
	public CPage(PageInfo pageDataPreloaded)
	{
		pageData = pageDataPreloaded;
	}
	#endregion

	/// <summary>
	/// <para>Method.- LoadBasicInfo</para>
	/// <para>pre-Cond.- The basic info is that of the page and the stickers in it.</para>
	/// </summary>
	public void LoadBasicInfo()
	{
		// The stickers of this page are filled by the callback, not when this call returns.
		Request.DoOnServer("api/v1/pagina/fetch/" + pageData.id, true, CallbackGetStickersByPage);
	}

	/// <summary>
	/// <para>Method.- CallbackGetStickersByPage</para>
	/// <para>Pre-Cond.- Activated by the service response.</para>
	/// <para>Post-Cond.- Show on the console the retrieved info (debug)</para>
	/// </summary>
	void CallbackGetStickersByPage(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			JSONNode albumsJSON = JSON.Parse(www.text);
			PageInfo pageInfo = pageData;
			// The response nests the page fields under "pagina" and the sticker list under
			// "figuritas".
			pageInfo.id = albumsJSON["pagina"]["id"].AsInt;
			pageInfo.number = albumsJSON["pagina"]["number"].AsInt;
			pageInfo.image = albumsJSON["pagina"]["image"];
			if (debugFlag)
				Debug.Log("Page ID: " + pageInfo.id + "- Page Number: " + pageInfo.number + "- Page Image: " + pageInfo.image + ".");
			StickerData iStickerData;
			for (int i = 0; i < albumsJSON["figuritas"].Count; ++i)
			{
				iStickerData = new StickerData();
				iStickerData.id = albumsJSON["figuritas"][i]["id"].AsInt;
				// Inside each sticker the ids come from the keys "pagina", "album" and "seccion",
				// not from keys ending in "Id".
				iStickerData.pageId = albumsJSON["figuritas"][i]["pagina"].AsInt;
				iStickerData.albumId = albumsJSON["figuritas"][i]["album"].AsInt;
				iStickerData.seccionId = albumsJSON["figuritas"][i]["seccion"].AsInt;
				iStickerData.number = albumsJSON["figuritas"][i]["number"].AsInt;
				iStickerData.imagen = albumsJSON["figuritas"][i]["image"];
				iStickerData.likes = albumsJSON["figuritas"][i]["likes"].AsInt;
				iStickerData.favorite = albumsJSON["figuritas"][i]["favorite"].AsBool;
				// The JSON key "comments" fills commentsAmount.
				iStickerData.commentsAmount = albumsJSON["figuritas"][i]["comments"].AsInt;
				iStickerData.pegada = albumsJSON["figuritas"][i]["pegada"].AsBool;
				iStickerData.probability = albumsJSON["figuritas"][i]["probability"].AsInt;
				iStickerData.figuritaEspecial = albumsJSON["figuritas"][i]["figuritaEspecial"].AsInt;
				iStickerData.figuritaEspecialOrder = albumsJSON["figuritas"][i]["figuritaEspecialOrder"].AsInt;
				iStickerData.count = albumsJSON["figuritas"][i]["count"].AsInt;
				iStickerData.posX = albumsJSON["figuritas"][i]["posX"].AsInt;
				iStickerData.posY = albumsJSON["figuritas"][i]["posY"].AsInt;
				// The plural JSON keys "rows" and "columns" fill the singular fields row and
				// column.
				iStickerData.row = albumsJSON["figuritas"][i]["rows"].AsInt;
				iStickerData.column = albumsJSON["figuritas"][i]["columns"].AsInt;
				if (debugFlag)
					Debug.Log("ID: " + iStickerData.id
					+ "- Page ID: " + iStickerData.pageId
					+ "- Album ID: " + iStickerData.albumId
					+ "- Seccion ID: " + iStickerData.seccionId
					+ "- Number: " + iStickerData.number
					+ "- URL Image: " + iStickerData.imagen
					+ "- Likes: " + iStickerData.likes
					+ "- Favorite: " + iStickerData.favorite
					+ "- Comments: " + iStickerData.comments
					+ "- Sticked: " + iStickerData.pegada
					+ "- Probability: " + iStickerData.probability
					+ "- Special Sticker: " + iStickerData.figuritaEspecial
					+ "- Orden de Figurita Especial: " + iStickerData.figuritaEspecialOrder
					+ "- Count: " + iStickerData.count
					+ "- Posicion X: " + iStickerData.posX
					+ "- Posicion Y: " + iStickerData.posY
					+ "- Fila: " + iStickerData.row
					+ "- Columna: " + iStickerData.column + ".");
				// Dictionary.Add throws ArgumentException when an id is already present. This
				// happens with two stickers that share an id, or when a second response is added
				// to the same instance.
				stickers.Add(iStickerData.id, new CSticker(iStickerData));
			}
		}
		else
		{
			Debug.LogError(www.error);
		}
	}
}
