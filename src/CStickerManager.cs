/*
 * Wraps the sticker server calls as coroutines that deliver a result once the reply arrives. Each
 * public IEnumerator clears the static isResultReady and calls a private method that sends the
 * request through Request.DoOnServer. It then waits for the matching callback to set the flag and
 * passes the static results or operationDone to its callback. Callbacks parse the JSON into
 * StickerData and wrap each item in a data-only CSticker in a new results list; on error they log
 * it and leave the list empty. This state is static and shared, so only one such coroutine should
 * wait at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

/// <remarks> IMPORTANTE ESTA CLASE </remarks>
public class CStickerManager : MonoBehaviour {

	/// <summary>Filtro que obtenemos de las Figuritas </summary>
	public enum FiltroBusquedaFiguritas 
	{
		/// <summary>Mustra de manera general todas las Figuritas</summary>
		TODAS, 

		/// <summary>Lista de Figuritas que el Usuario ya Pego en el Album</summary> 
		PEGADAS, 

		/// <summary> Muestra las Figurtias que el usuario tiene
		/// marcadas como Favoritas</summary>
		FAVORITAS, 

		/// <summary>Son las Figuritas de las  que el usuario tiene repetidas</summary>
		REPETIDAS, 

		/// <summary>Son las Figuritas de las que el usuario no tiene en su poder</summary>
		FALTANTES
	};

	/// <summary>
	/// Holds the last filter requested; its enum name becomes the final URL segment, so FAVORITAS
	/// requests .../fetch_figuritas/FAVORITAS.
	/// </summary>
	private static CStickerManager.FiltroBusquedaFiguritas searchFilter;
	/// <summary>
	/// Handshake flag: each public coroutine clears it before its request, and a callback sets it
	/// to true only after results or operationDone have been written.
	/// </summary>
	private static bool isResultReady;
    /// <summary>Lista de las Figuritas</summary>
	private static List<CSticker> results;
	/// <summary>
	/// Outcome for OpenPackage and InviteFriend. It is never cleared before a request, so it means
	/// something only after the matching callback, which assigns it on both success and error.
	/// </summary>
	private static bool operationDone;

	/// <summary>variable que depura y verifica</summary>
	private static bool debugFlag = true;

    /// <summary>
    /// Must be run with StartCoroutine. reset is passed unchanged as the second DoOnServer
    /// argument; the other requests here pass true, except the section request, which passes false.
    /// </summary>
    public static IEnumerator GetMyStickers(Action<List<CSticker>> callback, bool reset)
    {
        isResultReady = false;
        MisFiguritas(reset);
        // WaitUntil checks once per frame; if no callback ever runs, the coroutine never resumes
        // and callback is never called.
        yield return new WaitUntil(() => isResultReady);
        // Callbacks assign a fresh list instead of clearing the old one, so a list already handed
        // to a caller is not altered by later requests.
        callback(results);
    }

    /// <summary>
    /// seccionId becomes the last URL segment; for example, 7 requests
    /// api/v1/user/mis_figuritas_by_seccion/7.
    /// </summary>
    public static IEnumerator GetMyStickersBySeccion(int seccionId, Action<List<CSticker>> callback)
    {
        isResultReady = false;
        MisFiguritasBySeccion(seccionId);
        yield return new WaitUntil(() => isResultReady);
        callback(results);
    }

    /// <summary>
    /// The filter's enum name, not its numeric value, is sent in the path.
    /// </summary>
    public static IEnumerator GetStickersFilteredBy(CStickerManager.FiltroBusquedaFiguritas filter, Action<List<CSticker>> callback)
	{

        isResultReady = false;
        FetchFiguritas(filter);
        yield return new WaitUntil(() => isResultReady);
        callback(results);
    }

    /// <summary>
    /// userId is appended to the figuritas_para_desafiar path, and the stickers come back with
    /// album layout fields such as page, position and probability.
    /// </summary>
    public static IEnumerator GetUserStickersToChallenge(int userId, Action<List<CSticker>> callback)
    {
        isResultReady = false;
        FiguritasParaDesafiar(userId);
        yield return new WaitUntil(() => isResultReady);
        callback(results);
    }
    
    /// <summary>
    /// Yields operationDone, which CallbackAbrirPaquete sets from the pack request's outcome; the
    /// opened stickers go to results.
    /// </summary>
    public static IEnumerator OpenPackage(Action<bool> callback)
    {
        isResultReady = false;
        AbrirPaquete();
        yield return new WaitUntil(() => isResultReady);
        // operationDone is true whenever the request had no transport error, even if the figuritas
        // array was empty.
        callback(operationDone);
    }

    /// <summary>
    /// Sends the email as a JSON body and reports through operationDone whether the request came
    /// back without a transport error.
    /// </summary>
    public static IEnumerator InviteFriend(string email, Action<bool> callback)
    {
        isResultReady = false;
        Invitar(email);
        yield return new WaitUntil(() => isResultReady);
        callback(operationDone);
    }

    #region Editado

    /// <summary>Traer la info de las estampas de mis figuritas </summary>
	private static void MisFiguritas(bool reset){
        Request.DoOnServer("api/v1/user/mis_figuritas", reset, CallbackMisFiguritas);
    }

	/// <summary>CallBack para llenar la lista de lista de Figuritas</summary>
	private static void CallbackMisFiguritas(WWW www){
		// This local list shadows the static field, which is why the end of the callback assigns
		// CStickerManager.results explicitly; writing results alone there would only change the
		// local.
		List<CSticker> results = new List<CSticker> ();

		if (string.IsNullOrEmpty (www.error)) {
			JSONNode json = JSONNode.Parse (www.text);

			// The reply is read as a top-level array with one object per sticker.
			for (int i = 0; i < json.Count; i++) {
                StickerData tmpDataStc = new StickerData();
                tmpDataStc.id = json[i]["id"].AsInt;
                tmpDataStc.number = json[i]["number"].AsInt;
                tmpDataStc.imagen = json[i]["image"].Value;
                tmpDataStc.count = json[i]["count"].AsInt;
                tmpDataStc.favorite = json[i]["favorite"].AsBool;

                // debugFlag starts true, so every parsed sticker is logged.
                if (debugFlag)
                {
                    Debug.Log("ID: " + tmpDataStc.id
                        + "- Number: " + tmpDataStc.number
                        + "- URL Image: " + tmpDataStc.imagen
                        + "- Count: " + tmpDataStc.count
                        + "- Favoritas: " + tmpDataStc.favorite + "."
                        );
                }
                // The one-argument CSticker constructor only stores the data, so no canvas is
                // touched and no image download starts here.
                results.Add(new CSticker(tmpDataStc));				
			}

			} else {
				Debug.LogError (www.error);
			}

		// results is assigned before the flag is set, so the waiting coroutine never resumes with
		// a stale list; on error it gets an empty list rather than hanging.
		CStickerManager.results = results;
		isResultReady = true;
	}

    /// <summary>Traer la info de las estampas de mis figuritas por id de seccion</summary>
    private static void MisFiguritasBySeccion(int seccionId)
    {
        // Unlike the other list requests, this one passes false as the second DoOnServer argument.
        Request.DoOnServer("api/v1/user/mis_figuritas_by_seccion/" + seccionId.ToString(), false, CallbackMisFiguritasBySeccion);
    }

    /// <summary>CallBack para llenar la lista de lista de Figuritas</summary>
    private static void CallbackMisFiguritasBySeccion(WWW www) {
        List<CSticker> results = new List<CSticker>();

        if (string.IsNullOrEmpty(www.error))
        {
            JSONNode json = JSONNode.Parse(www.text);

            for (int i = 0; i < json.Count; i++)
            {
                StickerData tmpDataStkc = new StickerData();
                tmpDataStkc.id = json[i]["id"].AsInt;
                // This endpoint names its fields pagina and seccion, not the paginaId and
                // seccionId keys that CSticker's fetch callback reads, and it adds bloqueada.
                tmpDataStkc.pageId = json[i]["pagina"].AsInt;
                tmpDataStkc.seccionId = json[i]["seccion"].AsInt;
                tmpDataStkc.number = json[i]["number"].AsInt;
                tmpDataStkc.imagen = json[i]["image"].Value;
                tmpDataStkc.count = json[i]["count"].AsInt;
                tmpDataStkc.bloqueada = json[i]["bloqueada"].AsBool;
                tmpDataStkc.favorite = json[i]["favorite"].AsBool;

                if (debugFlag)
                {
                    Debug.Log("ID: " + tmpDataStkc.id
                        + "- ID de la Pagina: " + tmpDataStkc.pageId
                        + "- ID de la Seccion " + tmpDataStkc.seccionId
                        + "- Number: " + tmpDataStkc.number
                        + "- URL Image: " + tmpDataStkc.imagen
                        + "- Count: " + tmpDataStkc.count
                        + "- Figurita Bloqueada: " + tmpDataStkc.bloqueada
                        + "- Favoritas: " + tmpDataStkc.favorite + "."
                        );
                }
                results.Add(new CSticker(tmpDataStkc));
            }
        }
        else
        {
            Debug.LogError(www.error);
        }

        CStickerManager.results = results;
        isResultReady = true;
    }

    // <summary>Busqueda de Figuritas con el filtro para poder mostrar la pagina de busqueda</summary>
    private static void FetchFiguritas(CStickerManager.FiltroBusquedaFiguritas filtro)
    {
        // Stored statically before the request; the callback does not read it back.
        searchFilter = filtro;
        Request.DoOnServer(
            "/api/v1/figuritas/fetch_figuritas/" + searchFilter.ToString(), 
            true, 
            CallbackFetchFiguritas
        );
    }

	/// <summary>CallBack para llenar la lista de busqueda</summary>
	private static void CallbackFetchFiguritas(WWW www)
	{
		List<CSticker> results = new List<CSticker> ();
		if (string.IsNullOrEmpty (www.error)) {
			JSONNode json = JSONNode.Parse (www.text);
			for (int i = 0; i < json.Count; i++) {
				StickerData tmpDataStc = new StickerData();
				tmpDataStc.id = json[i]["id"].AsInt;
				tmpDataStc.number = json[i]["number"].AsInt;
				tmpDataStc.imagen = json[i]["image"].Value;
				tmpDataStc.count = json[i]["count"].AsInt;
				tmpDataStc.favorite = json[i]["favorite"].AsBool;
				// Among the list callbacks, this one also reads the comments count.
				tmpDataStc.commentsAmount = json[i]["comments"].AsInt;
				tmpDataStc.likes = json[i]["likes"].AsInt;
                if (debugFlag)
                {
                    Debug.Log("ID: " + tmpDataStc.id
                        + "- Number: " + tmpDataStc.number
                        + "-URL Image: " + tmpDataStc.imagen
                        + "-Count: " + tmpDataStc.count
                        + "-Favorite: " + tmpDataStc.favorite
                        + "-Comments: " + tmpDataStc.comments
                        + "-Likes: " + tmpDataStc.likes + "."
                        );
                }
                results.Add(new CSticker(tmpDataStc));
			}
		} 
		else {
			Debug.LogError(www.error);
		}
		CStickerManager.results = results;
		isResultReady = true;
	}

    /// <summary>Funcion que deb obtener las figuritas disponibles del usuario para desafiar (pendientmente)</summary>
    private static void FiguritasParaDesafiar(int usuarioId)
    {
        Request.DoOnServer(
            "/api/v1/figuritas/figuritas_para_desafiar/" + usuarioId.ToString(),
            true,
            CallbackFiguritasParaDesafiar
        );
    }

    /// <summary>CallBack para llenar la lista de busqueda (pendientmente)</summary>
    private static void CallbackFiguritasParaDesafiar(WWW www)
    {
        List<CSticker> results = new List<CSticker>();
        if (string.IsNullOrEmpty(www.error))
        {
            JSONNode json = JSONNode.Parse(www.text);
            for (int i = 0; i < json.Count; i++)
            {
                StickerData tmpDataStc = new StickerData();
                tmpDataStc.id = json[i]["id"].AsInt;
                tmpDataStc.pageId = json[i]["pagina"].AsInt;
                tmpDataStc.albumId = json[i]["album"].AsInt;
                tmpDataStc.seccionId = json[i]["seccion"].AsInt;
                tmpDataStc.number = json[i]["number"].AsInt;
                tmpDataStc.posX = json[i]["posX"].AsInt;
                tmpDataStc.posY = json[i]["posY"].AsInt;
                // probability is the value CSticker's canvas constructor switches on to pick the
                // frame texture: 0 to 3 for luna, bronce, plata and oro.
                tmpDataStc.probability = json[i]["probability"].AsInt;
                tmpDataStc.figuritaEspecialOrder = json[i]["figuritaEspecialOrder"].AsInt;
                tmpDataStc.figuritaEspecial = json[i]["figuritaEspecial"].AsInt;
                tmpDataStc.imagen = json[i]["image"].Value;
                tmpDataStc.likes = json[i]["likes"].AsInt;
                if (debugFlag)
                {
                    Debug.Log("ID: " + tmpDataStc.id
                        + "- Number: " + tmpDataStc.number
                        + "-URL Image: " + tmpDataStc.imagen
                        + "-Count: " + tmpDataStc.count
                        + "-Favorite: " + tmpDataStc.favorite
                        + "-Comments: " + tmpDataStc.comments
                        + "-Likes: " + tmpDataStc.likes + "."
                        );
                }
                results.Add(new CSticker(tmpDataStc));
            }
        }
        else
        {
            Debug.LogError(www.error);
        }
        CStickerManager.results = results;
        isResultReady = true;
    }

    private static void AbrirPaquete()
    {
        Request.DoOnServer(
            "api/v1/user/abrir_paquete",
            true, 
            CallbackAbrirPaquete
        );
    }

    private static void CallbackAbrirPaquete(WWW www)
    {
        List<CSticker> results = new List<CSticker>();

        if (string.IsNullOrEmpty(www.error))
        {
            JSONNode json = JSONNode.Parse(www.text);

            // The pack reply is an object whose figuritas array holds the stickers, each with
            // Spanish and Portuguese names under name-es and name-br.
            for (int i = 0; i < json["figuritas"].Count; i++)
            {
                StickerData tmpDataStc = new StickerData();
                tmpDataStc.id = json["figuritas"][i]["id"].AsInt;
                tmpDataStc.number = json["figuritas"][i]["number"].AsInt;
                tmpDataStc.imagen = json["figuritas"][i]["image"].Value;
                tmpDataStc.name_es = json["figuritas"][i]["name-es"].Value;
                tmpDataStc.name_br = json["figuritas"][i]["name-br"].Value;
                if (debugFlag)
                {
                    Debug.Log("ID: " + tmpDataStc.id
                        + "- Number: " + tmpDataStc.number
                        + "-URL Image: " + tmpDataStc.imagen
                        + "-Nombre en Español: " + tmpDataStc.name_es
                        + "-Nombre en Portugues: " + tmpDataStc.name_br + "."
                        );
                }
                results.Add(new CSticker(tmpDataStc));
            }
            // Success here depends only on the transport; unlike the purchase callback, no
            // resultCode is checked.
            operationDone = true;
        }
        else
        {
            operationDone = false;
            Debug.LogError(www.error);
         }

        CStickerManager.results = results;
        isResultReady = true;
    }

    /// <summary>Funcion que pasa la cantidad de paquetes que el usuario compro</summary>
    private void ComprarPaquete(int cantidad)
    {
        // This is an instance method. It clears the Content-Type header and sends the pack count
        // in the path. Its callback sets the shared static flags, so it also wakes any coroutine
        // waiting on isResultReady.
        Request.SetHeader("Content-Type", string.Empty);
        Request.DoOnServer(
            "api/v1/user/comprar_paquetes/" + cantidad.ToString(),
            true,
            CallbackComprarPaquete
        );
    }

    /// <summary>Funcion que realiza la transacion de comprar paquetes( pendiente )</summary>
    private void CallbackComprarPaquete(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            JSONNode json = JSONNode.Parse(www.text);
            // Only the exact code paquete.compraOK counts as success; any other code, or a
            // transport error, leaves operationDone false.
            if (json["resultCode"].Value == "paquete.compraOK")
            {
                operationDone = true;
                Debug.Log(json["resultCode"].Value);
            }
            else
            {
                operationDone = false;
                Debug.Log(json["resultCode"].Value);
            }
        }
        else
        {
            operationDone = false;
            Debug.LogError(www.error);
        }
        isResultReady = true;
    }

    private static void Invitar(string email)
    {
        // JsonUtility turns this Mail object into the JSON request body.
        Mail tmpEmailToSend = new Mail();
        tmpEmailToSend.mail = email;
        string mailToString = JsonUtility.ToJson(tmpEmailToSend);

        // ASCII encoding turns any non-ASCII character in the address into '?' before sending.
        byte[] data = System.Text.Encoding.ASCII.GetBytes(mailToString);

        // The JSON Content-Type is set just before this request; the purchase and challenge-user
        // requests set it to empty instead.
        Request.SetHeader("Content-Type", "application/json");
        Request.DoOnServer(
            "api/v1/user/invitar",
            true,
            data,
            CallbackInvitar);
    }

    private static void CallbackInvitar(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        { 
            // Any reply without a transport error counts as success; the body is logged but not
            // parsed.
            operationDone = true;
            Debug.LogError(www.text);
        }
        else
        {
            operationDone = false;
            Debug.LogError(www.error);
        }
        isResultReady = true;
    }
    #endregion
    #region modificantPara

    private void PruebaUsuarioDesafio(int figuritaDesafio)
    {
        // Requests usuarios_desafio for the given sticker id, clearing the Content-Type header
        // first.
        Request.SetHeader("Content-Type", string.Empty);
        Request.DoOnServer(
            "api/v1/figuritas/usuarios_desafio/" + figuritaDesafio.ToString(),
            true,
            CallbackUsuarioDesafio
        );
    }

    private void CallbackUsuarioDesafio(WWW www)
    {
        // Each entry of the reply's users array becomes an Author, logged when debugFlag is on;
        // this callback does not set isResultReady.
        List<Author> results = new List<Author>();
        if (string.IsNullOrEmpty(www.error))
        {
            JSONNode json = JSONNode.Parse(www.text);
            for (int i = 0; i < json["users"].Count; i++)
            {
                Author tmpUserRival = new Author();
                tmpUserRival.id = json["users"][i]["id"].AsInt;
                tmpUserRival.username = json["users"][i]["username"].Value;
                tmpUserRival.gender = json["users"][i]["gender"].Value;
                tmpUserRival.email = json["users"][i]["email"].Value;
                tmpUserRival.image = json["users"][i]["image"].Value;
                if (debugFlag)
                {
                    Debug.Log("ID: " + tmpUserRival.id
                        + "- Nombre: " + tmpUserRival.username
                        + "- Sexo: " + tmpUserRival.gender
                        + "- Email: " + tmpUserRival.email
                        + "- Usuario: " + tmpUserRival.image + "."
                        );
                }
                results.Add(tmpUserRival);
            }
        }
        else
        {
            Debug.LogError(www.error);
        };
    }

    #endregion modificantPara
}
