using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Stickers downloader
/// </summary>
public class StickerDownloader : MonoBehaviour {

    public Dictionary<int, StickerData> stickersDataDownloaded = new Dictionary<int, StickerData>();//Contendr치 los datos de los stickers descargados
    public List<string> urls = new List<string>();          //Contiene los urls de las imagenes de los stickers
    int index = 0;
    public bool done = false;

    public void Start()
    {
        // Kept across scene loads so the downloaded data and textures can be used in later scenes.
        DontDestroyOnLoad(gameObject);
    }

    public void Initialize()
    {
        index = 0;
        FetchFiguritas(false);
    }

    //Descarga las figuritas
    void FetchFiguritas(bool reset){
        Request.DoOnServer("api/v1/figuritas/fetch_figuritas/todas", reset, CallbackFetchFiguritas);
    }

    /// <summary>
    /// Toma todas las figuritas
    /// </summary>
    /// <param name="www"></param>
    void CallbackFetchFiguritas(WWW www){
        if (string.IsNullOrEmpty(www.error)){
            JSONNode figuritas = JSON.Parse(www.text);
            StickerData stickerData;

            for (int i = 0; i < figuritas.Count; i++){
                
                stickerData = new StickerData();
                if(figuritas[i]["id"] != null){

                    stickerData.id = figuritas[i]["id"].AsInt;
                    stickerData.number = figuritas[i]["number"].AsInt;
                    stickerData.count = figuritas[i]["count"].AsInt;
                    stickerData.favorite = figuritas[i]["favorite"].AsBool;
                    stickerData.commentsAmount = figuritas[i]["comments"].AsInt;
                    stickerData.likes = figuritas[i]["likes"].AsInt;
                    stickerData.albumId = figuritas[i]["albumId"].AsInt;
                    stickerData.bloqueada = figuritas[i]["bloqueada"].AsBool;
                    stickerData.name_br = figuritas[i]["name_br"].Value;
                    stickerData.name_es = figuritas[i]["name_es"].Value;
                    stickerData.pageId = figuritas[i]["pagina"].AsInt;
                    stickerData.pegada = figuritas[i]["pegada"].AsBool;
                    stickerData.seccionId = figuritas[i]["seccionId"].AsInt;

                    stickerData.userLikes = new List<string>();
                    for (int j = 0; j < figuritas[i]["userLikes"].Count; j++)
                    {
                        stickerData.userLikes.Add(figuritas[i]["userLikes"][j].Value);
                    }

                    stickerData.imagen = figuritas[i]["image"].Value;
                    urls.Add(stickerData.imagen);
                    // Entries are keyed by sticker id, so a sticker already held is not added again.
                    if (!stickersDataDownloaded.ContainsKey(figuritas[i]["id"].AsInt))
                    {
                        stickersDataDownloaded.Add(stickerData.id, stickerData);
                    }
                }


            }
            Debug.Log("STICKER: " + stickersDataDownloaded.Count);
            StartCoroutine(DownloadImage());

        } else {
            Debug.LogError(www.error);
        }
    }


    IEnumerator DownloadImage(){

        // One request at a time; each finished download starts the next coroutine, and index is
        // the position in urls.
        WWW www = new WWW(urls[index]);
        yield return www;
        Texture2D tex = www.texture;
        www.LoadImageIntoTexture(tex);
        tex.filterMode = FilterMode.Trilinear;
        // The texture goes to every sticker whose image is this url.
        foreach (StickerData stickerData in stickersDataDownloaded.Values)
            if (stickerData.imagen == urls[index]) stickerData.texture = tex;
        Debug.Log("DOWNLOAD: " + index);
        www.Dispose();
        www = null;


        index++;
        if (index < urls.Count) StartCoroutine(DownloadImage());
        else done = true;
    }

}
