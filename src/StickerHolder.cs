using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Class that contains variables for a sticker
/// </summary>
public class StickerHolder : MonoBehaviour {



    #region "public variables"
    public int holderID;
    public bool specialSticker;
    public bool specialHolder;
    public bool pasted;
    int currLikes;                      //Almacena la cantidad de likes de la figurita seleccionada
    public bool visible;
    #endregion

    #region " privateVariables"
    public Dictionary<int, StickerData> dic = new Dictionary<int, StickerData>();
    public Dictionary<int, List<StickerData>> subHoldersDic = new Dictionary<int, List<StickerData>>();
    Dictionary<int, DesafiosData> desafiosDic = new Dictionary<int, DesafiosData>();
    Dictionary<int, IntercambiosData> intercambiosDic = new Dictionary<int, IntercambiosData>();
    Dictionary<int, bool> specialHolderConditionDic = new Dictionary<int, bool>();
    #endregion

    public void Start()
    {
    }

    private void Awake()
    {
        //Instancio el collider de la figurita
        Vector2 boxColliderSize = GetComponent<RectTransform>().rect.size;
        // Collider sized to the rect at Awake; later size changes do not update it.
        transform.gameObject.AddComponent<BoxCollider2D>().size = boxColliderSize;
    }

    #region "public Methods"
    /// <summary>
    /// Setea si es un holder especial o no
    /// </summary>
    /// <param name="b"></param>
    public void SetAsSpecialHolder(bool b)
    {
        specialHolder = b;
        // Special holders lose their collider, so they no longer take 2D physics hits.
        if (b) Destroy(GetComponent<BoxCollider2D>());
    }

    /// <summary>
    /// Setea la información de las figuritas.
    /// </summary>
    /// <param name="pHolderID"></param>
    /// <param name="sD"></param>
    public void SetHolderStickerData(int pHolderID, StickerData sD)
    {
        if (dic.ContainsKey(pHolderID)) dic[pHolderID] = sD;
        else dic.Add(pHolderID, sD);
    }

    /// <summary>
    /// Setea la información de la lista de subholders
    /// </summary>
    /// <param name="pHolderID"></param>
    /// <param name="sD"></param>
    public void SetSubHoldersStickerData(int pHolderID, List<StickerData> sD)
    {
        // Add throws if the id is already present; call ResetStickerHolder before reusing the
        // holder.
        subHoldersDic.Add(pHolderID, sD);
    }

    /// <summary>
    /// Obtiene la información de subholders.
    /// </summary>
    /// <returns></returns>
    public StickerData[] GetSubHoldersStickerData()
    {
        if (subHoldersDic.ContainsKey(holderID)) return subHoldersDic[holderID].ToArray();
        else return null;
    }

    /// <summary>
    /// Obtiene la información de subholders.
    /// </summary>
    /// <param name="pHolderId"></param>
    /// <returns></returns>
    public List<StickerData> GetSubHoldersStickerDataByHolderID(int pHolderId)
    {
        if (subHoldersDic.ContainsKey(pHolderId)) return subHoldersDic[pHolderId];
        else return null;
    }

    /// <summary>
    /// Setea si el holder es especial o no.
    /// </summary>
    /// <param name="pHolderID"></param>
    /// <param name="b"></param>
    public void SetAsSpecialHolder(int pHolderID, bool b)
    {
        // Also throws on a duplicate id, unlike the sticker, challenge and trade setters, which
        // overwrite.
        specialHolderConditionDic.Add(pHolderID, b);
    }

    /// <summary>
    /// Retorna si el holder es especial.
    /// </summary>
    /// <returns></returns>
    public bool IsSpecialHolder()
    {
        // Throws KeyNotFoundException when holderID was never registered through
        // SetAsSpecialHolder(int, bool).
        return specialHolderConditionDic[holderID];
    }

    /// <summary>
    /// Setea la información de los desafíos recibidos.
    /// </summary>
    /// <param name="pHolderID"></param>
    /// <param name="dAR"></param>
    public void SetHolderDesafioData(int pHolderID, DesafiosData dAR)
    {
        if (desafiosDic.ContainsKey(pHolderID)) desafiosDic[pHolderID] = dAR;
        else desafiosDic.Add(pHolderID, dAR);
    }

    /// <summary>
    /// Setea la información de los intercambios recibidos.
    /// </summary>
    /// <param name="pHolderID"></param>
    /// <param name="iD"></param>
    public void SetHolderIntercambiosData(int pHolderID, IntercambiosData iD)
    {
        if (intercambiosDic.ContainsKey(pHolderID)) intercambiosDic[pHolderID] = iD;
        else intercambiosDic.Add(pHolderID, iD);
    }



    public void AddCommentsToStickerData(List<Comment> comments)
    {
        // These methods require an entry for the current holderID; otherwise the indexer throws.
        dic[holderID].comments = comments;
    }

    public void MarkFavoriteSticker(bool val)
    {
        dic[holderID].favorite = val;
        currLikes = dic[holderID].likes;
        // Adds one like when marked and removes one when unmarked; nothing stops the count going
        // below zero.
        dic[holderID].likes = val ? dic[holderID].likes = currLikes + 1 : dic[holderID].likes = currLikes -= 1;
    }


    public void UpdateComments(Comment comment)
    {
        dic[holderID].comments.Add(comment);
        dic[holderID].commentsAmount = dic[holderID].comments.Count;
    }

    public bool DictionaryHasKey(int pKey)
    {
        return dic.ContainsKey(pKey);
    }

    /// <summary>
    /// Altera el valor del id del holder
    /// </summary>
    /// <param name="mod"></param>
    public void ModifyHolderID(int mod)
    {
        // Moves the holder to another entry, e.g. holderID 3 with mod -1 reads entry 2; the stored
        // data is unchanged.
        holderID += mod;
    }

    /// <summary>
    /// Obtiene la información almacenada en el diccionario de dicho holder
    /// </summary>
    /// <returns></returns>
    #region "Getters"

    public StickerData GetNewHolderStickerData()
    {
        if (dic.ContainsKey(holderID)) return dic[holderID];
        else return null;
    }

    /// <summary>
    /// Elimina la información almacenada en el diccionario de dicho holder
    /// </summary>
    public void DeleteHolderStickerData()
    {
        if (dic.ContainsKey(holderID)) dic.Remove(holderID);
    }

    /// <summary>
    /// Obtiene la información almacenada en el diccionario de la figurita con ID X
    /// </summary>
    /// <returns></returns>
    public StickerData GetNewHolderStickerDataByID(int id)
    {
        if (dic.ContainsKey(id)) return dic[id];
        else return null;
    }

    /// <summary>
    /// Obtiene cuantos holders tienen figuritas dentro.
    /// </summary>
    /// <returns></returns>
    public int GetHolderDataCount()
    {
        return dic.Count;
    }

    /// <summary>
    /// Obtiene la información almacenada en el diccionario de dicho holder
    /// </summary>
    /// <returns></returns>
    public DesafiosData GetNewHolderDesafioData()
    {
        if (desafiosDic.ContainsKey(holderID)) return desafiosDic[holderID];
        else return null;
    }

    /// <summary>
    /// Obtiene la información almacenada en el diccionario de dicho holder
    /// </summary>
    /// <returns></returns>
    public IntercambiosData GetNewHolderIntercambioData()
    {
        if (intercambiosDic.ContainsKey(holderID)) return intercambiosDic[holderID];
        else return null;
    }
    #endregion


    /// <summary>
    /// Reinicia la información del holder al cambiar de escena. Vuelve a sus valores por defecto.
    /// </summary>
    public void ResetStickerHolder()
    {
        holderID = 0;
        dic.Clear();
        subHoldersDic.Clear();
        specialHolderConditionDic.Clear();
        desafiosDic.Clear();
        intercambiosDic.Clear();
        ShowHolder(true);
    }

    /// <summary>
    /// Hace visible el holder dependiendo si se debe mostrar o no. Se usa por cuestiones de vista del usuario.
    /// </summary>
    /// <param name="show"></param>
    /// <param name="specialHolder"></param>
    public void ShowHolder(bool show,bool specialHolder = false)
    {
        // Special holders also apply the state to all child holders; GetComponentsInChildren
        // includes this holder too, so it runs again once without the flag.
        if (specialHolder) {
            var holders = GetComponentsInChildren<StickerHolder>();
            for (int i = 0; i < holders.Length; i++)
            {
                holders[i].ShowHolder(show);
            }
        }
        var renderers = GetComponentsInChildren<CanvasRenderer>();
        // Hidden by scaling to zero and culling the renderers, not by deactivating, so the object
        // keeps running its scripts.
        GetComponent<RectTransform>().localScale = show ? Vector3.one : Vector3.zero;


        //Agregado para que funcione con el button click
        if (GetComponent<UnityEngine.UI.Button>())
            GetComponent<UnityEngine.UI.Button>().enabled = show;

        foreach (CanvasRenderer canvasRenderer in renderers)
        {
            canvasRenderer.cull = !show;
        }
        visible = show;
    }
        #endregion
}
