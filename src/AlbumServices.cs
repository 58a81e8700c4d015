using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using SimpleJSON;

//THIS CLASS CONTAINS THE SERVICES RELATED TO THE ACTUAL ALBUM
public class AlbumServices : MonoBehaviour
{
    /// <summary>
    /// Cleared by PagineFetches before each page request and set by CallbackPaginaFetch, and
    /// PagineFetches waits on it before moving to the next page. Because it is static, every page
    /// fetch in the app shares this one flag.
    /// </summary>
    private static bool gotPage;
    public static string lastSectionID;
    private Dictionary<int, CPage> paginas = new Dictionary<int, CPage>();
    private Dictionary<int, CSection> section = new Dictionary<int, CSection>();
    private static bool debugFlag = true;

    #region Get others sections info

    /// <summary>
    /// <para>Method.- GetOthersSectionsInfo</para>
    /// <para>Pre-Cond.- Use for knowing the info of the sections that belong to the select album seccion.</para>
    /// <para>Post-Cond.- Request on server the information of the sections.</para>
    /// </summary>
    public static void GetOthersSectionsInfo(int sectionId)
    {
        // Every request in this class sets the Content-Type header to an empty string right before
        // DoOnServer, so each call sends the same header state.
        Request.SetHeader("Content-Type", string.Empty);
        Request.DoOnServer("api/v1/album/getExtra/" + sectionId, false, CallbackGetOthersSectionsInfo);
    }

    /// <summary>
    /// <para>Method.- CallbackGetOthersSectionsInfo</para>
    /// <para>Pre-cond.- Use as a callback of GetOthersSectionsInfo once the service has been provided the values of the others sections are stored in a list.</para>
    /// <para>Post-Cond.- Error log is displayed in case there is a problem with the request.</para>
    /// </summary>
    private static void CallbackGetOthersSectionsInfo(WWW www)
    {
        List<SectionInfo> otherSectionsInfo = new List<SectionInfo>();
        if (string.IsNullOrEmpty(www.error))
        {
            JSONNode otherSectionsJSON = JSON.Parse(www.text);
            // The response is a JSON array of sections. The hyphenated keys are read by name with
            // SimpleJSON, so no renaming of keys is needed here.
            for (int index = 0; index < otherSectionsJSON.Count; index++)
            {
                SectionInfo iSectionInfo = new SectionInfo();
                iSectionInfo.id = otherSectionsJSON[index]["id"].AsInt;
                iSectionInfo.numero = otherSectionsJSON[index]["numero"].AsInt;
                // SimpleJSON turns the node into a string implicitly, so name_br, name_es and
                // description hold the raw text values.
                iSectionInfo.name_br = otherSectionsJSON[index]["name-br"];
                iSectionInfo.name_es = otherSectionsJSON[index]["name-es"];
                iSectionInfo.description = otherSectionsJSON[index]["description"];
                iSectionInfo.figuritasCount = otherSectionsJSON[index]["figuritasCount"].AsInt;
                otherSectionsInfo.Add(iSectionInfo);
            }
        }
        else
        {
            Debug.LogError(www.error);
        }
    }

    /// <summary>
    /// <para>Method.- GetExtraBySeccion</para>
    /// <para>Pre-Cond.- Use for knowing the info of the sections that belong to the select album seccion.</para>
    /// <para>Post-Cond.- Request on server the information of the sections and the pages "hojas" that belong to them.</para>
    /// </summary>
    public static void GetExtraBySeccion(int seccionId)
    {
        Request.SetHeader("Content-Type", string.Empty);
        Request.DoOnServer("api/v1/album/getExtraBySeccion/" + seccionId, false, CallbackGetExtraBySeccion);
    }

    /// <summary>
    /// <para>Method.- CallbackGetExtraBySeccion</para>
    /// <para>Pre-cond.- Use as a callback of GetExtraBySeccion once the service has been provided the values of the others sections are stored in a list.</para>
    /// <para>Post-Cond.- Error log is displayed in case there is a problem with the request.</para>
    /// </summary>
    private static void CallbackGetExtraBySeccion(WWW www)
    {
        List<SectionInfo> otherSectionsInfo = new List<SectionInfo>();
        if (string.IsNullOrEmpty(www.error))
        {
            JSONNode otherSectionsJSON = JSON.Parse(www.text);
            for (int index = 0; index < otherSectionsJSON.Count; index++)
            {
                SectionInfo iSectionInfo = new SectionInfo();
                iSectionInfo.id = otherSectionsJSON[index]["id"].AsInt;
                iSectionInfo.numero = otherSectionsJSON[index]["numero"].AsInt;
                iSectionInfo.name_br = otherSectionsJSON[index]["name-br"];
                iSectionInfo.name_es = otherSectionsJSON[index]["name-es"];
                iSectionInfo.description = otherSectionsJSON[index]["description"];
                iSectionInfo.figuritasCount = otherSectionsJSON[index]["figuritasCount"].AsInt;
                otherSectionsInfo.Add(iSectionInfo);
            }
        }
        else
        {
            Debug.LogError(www.error);
        }
    }
    #endregion Get others sections info

    #region GetAlbumBySection
    /// <summary>
    /// <para>Method.- GetAlbumBySection </para>>
    /// <para>Pre-Cond.- A request is needed for activating the callback.</para>>
    /// <para>Post-Cond.- Callback is activated at the end of the process.</para>
    /// </summary>
    public static void GetAlbumBySection(int sectionId)
    {
        Request.SetHeader("Content-Type", string.Empty);
        Request.DoOnServer("api/v1/seccion/get_album_by_seccion/" + sectionId, false, CallbackGetAlbumBySection);
    }

    /// <summary>
    /// <para>Method.- CallbackGetAlbumBySection</para>
    /// <para>Pre-cond.- Use as a callback of GetAlbumBySection.</para>
    /// <para>Post-Cond.- Error log is displayed in case there is a problem with the request.</para>
    /// </summary>
    private static void CallbackGetAlbumBySection(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            JSONNode albumJSON = JSON.Parse(www.text);
            AlbumInfo albumInfo = new AlbumInfo();
            albumInfo.id = albumJSON["id"].AsInt;
            albumInfo.numero = albumJSON["numero"].AsInt;
            albumInfo.description = albumJSON["description"];
            albumInfo.name_es = albumJSON["name-es"];
            albumInfo.name_br = albumJSON["name-br"];
            if (debugFlag)
                Debug.Log("ID: " + albumInfo.id + "- Number: " + albumInfo.numero + "- Description: " + albumInfo.description + "- Nombre en Español: " + albumInfo.name_es + "- Nombre en Portugues: " + albumInfo.name_br + ".");
        }
        else
        {
            Debug.LogError(www.error);
        }
    }
    #endregion GetAlbumBySection

    #region GetSeccionByAlbum
    /// <summary>
    /// <para>Method.- GetSeccionByAlbum</para>
    /// <para>Pre-Cond.- Use for knowing the sections that belong to an album.</para>
    /// <para>Post-Cond.- The section buttons are built once the server answers.</para>
    /// </summary>
    public static void GetSeccionByAlbum(int albumId)
    {
        // The loader appears before the request goes out. The callback removes it on both the
        // success and the error path.
        Loader.InstanceLoader();
        Request.SetHeader("Content-Type", string.Empty);
        Request.DoOnServer("api/v1/seccion/secciones_by_album/" + albumId, true, CallbackGetSeccionByAlbum);
    }

    /// <summary>
    /// <para>Method.- CallbackGetSeccionByAlbum</para>
    /// <para>Pre-cond.- Use as a callback of GetSeccionByAlbum.</para>
    /// <para>Post-Cond.- Error log is displayed in case there is a problem with the request.</para>
    /// </summary>
    private static void CallbackGetSeccionByAlbum(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            string sectionsText = www.text;
            // JsonUtility matches JSON keys to C# field names, and a field name cannot contain a
            // hyphen. Renaming "name-br" and "name-es" to name_br and name_es lets those keys fill
            // the fields of the same name.
            sectionsText = sectionsText.Replace("-br", "_br");
            sectionsText = sectionsText.Replace("-es", "_es");
            Secciones sections = JsonUtility.FromJson<Secciones>(sectionsText);
            AlbumUI.Instance.SectionButtonsBuilder(sections);
        }
        else
        {
            Debug.LogError(www.error);
        }
        // This runs outside the if/else, so the loader is also removed when the request fails.
        Loader.DestroyLoader();
    }
    #endregion GetSeccionByAlbum

    #region PaginaFetch
    /// <summary>
    /// <para>Method.- PaginaFetch</para>
    /// <para>Pre-Cond.- Use for retrieving the stickers of a page.</para>
    /// <para>Post-Cond.- The stickers are handed to the album UI once the server answers.</para>
    /// </summary>
    public static void PaginaFetch(int pageId)
    {
        Request.SetHeader("Content-Type", string.Empty);
        Request.DoOnServer("api/v1/pagina/fetch/" + pageId, true, CallbackPaginaFetch);
        // Each call opens its own loader, and each CallbackPaginaFetch removes one. PagineFetches
        // calls this once per page, so the opens and closes pair up per request.
        Loader.InstanceLoader();
    }

    /// <summary>
    /// <para>Method.- CallbackPaginaFetch</para>
    /// <para>Pre-cond.- Use as a callback of PaginaFetch.</para>
    /// <para>Post-Cond.- Error log is displayed in case there is a problem with the request.</para>
    /// </summary>
    private static void CallbackPaginaFetch(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            AlbumFetch albumFetch = JsonUtility.FromJson<AlbumFetch>(www.text);
            AlbumUI.Instance.GetFiguritas(albumFetch.figuritas);
            // Releases the WaitUntil in PagineFetches. This line is reached only on success, so on
            // an error nothing in the shown code sets the flag.
            gotPage = true;
        }
        else
        {
            Debug.LogError(www.error);
        }
        Loader.DestroyLoader();
    }
    #endregion PaginaFetch

    #region MisAlbumes
    /// <summary>
    /// <para>Method.- MisAlbumes</para>
    /// <para>Pre-Cond.- Use for knowing the albums completed by the user.</para>
    /// <para>Post-Cond.- The callback receives the completed albums once the server answers.</para>
    /// </summary>
    public static void MisAlbumes(Action<MisAlbumesCompletos> callback)
    {
        Request.SetHeader("Content-Type", string.Empty);
        Request.DoOnServer("api/v1/user/mis_albumes_completados", true, (WWW www) =>
        {
            if (string.IsNullOrEmpty(www.error))
            {
                string albumsText = www.text;
                albumsText = albumsText.Replace("-br", "_br");
                albumsText = albumsText.Replace("-es", "_es");
                JSONNode albumsJSON = JSON.Parse(albumsText);
                // JsonUtility cannot parse a top-level JSON array. The array is split here with
                // SimpleJSON, and each element is turned back into text for JsonUtility.
                JSONArray albumsArray = albumsJSON.AsArray;
                MisAlbumesCompletos completedAlbums = new MisAlbumesCompletos();
                for (int index = 0; index < albumsArray.Count; index++)
                {
                    completedAlbums.misAlbumesCompletosData.Add(JsonUtility.FromJson<MisAlbumesCompletosData>(albumsArray[index].ToString()));
                }
                // A null callback is allowed. On a request error the callback is never invoked,
                // and only the error is logged.
                if (callback != null)
                    callback(completedAlbums);
            }
            else
            {
                Debug.LogError(www.error);
            }
        });
    }
    #endregion MisAlbumes

    #region GetSeccionAndOthers
    /// <summary>
    /// <para>Method.- GetSeccionAndOthers</para>
    /// <para>Pre-Cond.- Use for opening a section of the album.</para>
    /// <para>Post-Cond.- The album UI is filled with the section and its pages once the server answers.</para>
    /// </summary>
    public static void GetSeccionAndOthers(int id)
    {
        Request.SetHeader("Content-Type", string.Empty);
        Request.DoOnServer("api/v1/seccion/get_seccion_and_others/" + id, true, CallbackGetSeccionAndOthers);
    }

    /// <summary>
    /// <para>Method.- CallbackGetSeccionAndOthers</para>
    /// <para>Pre-cond.- Use as a callback of GetSeccionAndOthers.</para>
    /// <para>Post-Cond.- Error log is displayed in case there is a problem with the request.</para>
    /// </summary>
    private static void CallbackGetSeccionAndOthers(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            string sectionText = www.text;
            sectionText = sectionText.Replace("-br", "_br");
            sectionText = sectionText.Replace("-es", "_es");
            SectionAndOthers sectionAndOthers = JsonUtility.FromJson<SectionAndOthers>(sectionText);
            // The analytics event is sent before the UI is filled, so it still goes out if the
            // page steps below throw.
            LogAction(sectionAndOthers);
            // Only Portuguese chooses the name_br text. Every other language, not just Spanish,
            // falls back to name_es.
            if (LanguageManager.languageID == (int)SystemLanguage.Portuguese)
            {
                // The GoogleAnalyticsV4 LogEvent arguments are category, action, label and value.
                // Here the label is the section id and the value is always 0.
                GoogleAnalyticsV4.instance.LogEvent("open_gallery", sectionAndOthers.current.name_br, sectionAndOthers.current.id, 0L);
                AlbumUI.Instance.SetName(sectionAndOthers.current.name_br);
            }
            else
            {
                GoogleAnalyticsV4.instance.LogEvent("open_gallery", sectionAndOthers.current.name_es, sectionAndOthers.current.id, 0L);
                AlbumUI.Instance.SetName(sectionAndOthers.current.name_es);
            }
            AlbumUI.Instance.paginaCount = sectionAndOthers.current.pages.Count;
            AlbumUI.Instance.currentSectionID = sectionAndOthers.current.id;
            // Requires at least one page. With an empty pages list, pages[0] throws, and the rest
            // of this callback, DestroyLoader included, is not reached.
            AlbumUI.Instance.SetBackgroundImg(sectionAndOthers.current.pages[0].backgroundImage);
            // current.id is a string, which matches the string parameter of GetInfoBySection.
            GetInfoBySection(sectionAndOthers.current.id);
            // The methods here are static and StartCoroutine needs a MonoBehaviour instance, so
            // the coroutine runs on StaticCorrutine.instance.
            StaticCorrutine.instance.StartCoroutine(PagineFetches(sectionAndOthers));
        }
        else
        {
            Debug.LogError(www.error);
        }
        Loader.DestroyLoader();
    }

    /// <summary>
    /// <para>Method.- PagineFetches</para>
    /// <para>Pre-Cond.- Use for fetching every page of the current section.</para>
    /// <para>Post-Cond.- Each page is fetched after a page has been received.</para>
    /// </summary>
    private static IEnumerator PagineFetches(SectionAndOthers sectionCurrent)
    {
        for (int i = 0; i < sectionCurrent.current.pages.Count; i++)
        {
            // The page id arrives as a string. int.Parse throws FormatException on a non-numeric
            // id, and that ends the coroutine.
            gotPage = false;
            PaginaFetch(int.Parse(sectionCurrent.current.pages[i].id));
            // Waits until this page's CallbackPaginaFetch has set gotPage before the next page is
            // requested.
            yield return new WaitUntil(() => gotPage);
        }
    }

    /// <summary>
    /// <para>Method.- LogAction</para>
    /// <para>Pre-Cond.- Use when a section is opened.</para>
    /// <para>Post-Cond.- The entry to the section is sent to the analytics.</para>
    /// </summary>
    private static void LogAction(SectionAndOthers sectionCurrent)
    {
        string action = string.Empty;
        string category = string.Empty;
        // The album id is compared as a string. For any album other than "6" or "7", the category
        // stays empty and the action is just the description.
        if (sectionCurrent.current.album == "6")
        {
            action = "Episodios_";
            category = "Flujo Episodios";
        }
        else if (sectionCurrent.current.album == "7")
        {
            action = "Personajes_";
            category = "Flujo Personajes";
        }
        action += sectionCurrent.current.description;
        GoogleAnalyticsV4.instance.LogEvent(category, action, "Ingresar", 0L);
    }
    #endregion GetSeccionAndOthers

    #region GetInfoBySection
    /// <summary>
    /// <para>Method.- GetInfoBySection</para>
    /// <para>Pre-Cond.- Use for knowing the info of a section.</para>
    /// <para>Post-Cond.- The album UI receives the section data once the server answers.</para>
    /// </summary>
    public static void GetInfoBySection(string sectionID)
    {
        // A null or empty id leaves lastSectionID as it was and sends no request.
        if (string.IsNullOrEmpty(sectionID))
            return;
        // Stored before the request is sent, so it holds the most recently requested section even
        // if the request fails.
        lastSectionID = sectionID;
        Request.SetHeader("Content-Type", string.Empty);
        Request.DoOnServer("api/v1/seccion/getInfoBySeccion/" + sectionID, true, CallbackGetInfoBySection);
    }

    /// <summary>
    /// <para>Method.- CallbackGetInfoBySection</para>
    /// <para>Pre-cond.- Use as a callback of GetInfoBySection.</para>
    /// <para>Post-Cond.- Error log is displayed in case there is a problem with the request.</para>
    /// </summary>
    private static void CallbackGetInfoBySection(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            string sectionText = www.text;
            sectionText = sectionText.Replace("-br", "_br");
            sectionText = sectionText.Replace("-es", "_es");
            SeccionInfo sectionInfo = JsonUtility.FromJson<SeccionInfo>(sectionText);
            // This guard skips the UI update when no AlbumUI instance exists or the parse gave no
            // object.
            if (AlbumUI.Instance == null || sectionInfo == null)
                return;
            AlbumUI.Instance.SetCurrentSectionData(sectionInfo);
        }
        else
        {
            Debug.LogError(www.error);
        }
    }
    #endregion GetInfoBySection
}
