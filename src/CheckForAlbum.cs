/*
 * Keeps a static list of the user's completed albums, shared by every instance, and opens an album
 * by its Spanish name. Every five seconds it checks the active scene, and on each fresh arrival in
 * Menu it fetches the list again and appends the parsed entries. SetAlbumData asks
 * InterfaceActions to load the id of each entry whose name_es matches. It then switches to the
 * Album scene whether or not a match was found.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckForAlbum : MonoBehaviour {

    InterfaceActions iA;
    static MisAlbumesCompletos albumCompleto = new MisAlbumesCompletos();
    string albumName;
    bool onMenu;
	// Use this for initialization
	void Start () {
        InvokeRepeating("CheckScene", 0, 5);
	}

    void CheckScene()
    {
        if (SceneManager.GetActiveScene().name == "Menu")
        {
            if (!onMenu)
            {
                iA = FindObjectOfType<InterfaceActions>();
                LookForAlbum();

                onMenu = true;
            }
        }
        else
        {
            onMenu = false;
        }
    }

    public void LookForAlbum()
    {
        Request.DoOnServer("api/v1/user/mis_albumes_completados", true, www =>
        {
            if (string.IsNullOrEmpty(www.error))
            {
                string value = www.text;

                // Hyphenated suffixes in the response become underscored, so a key like name-es
                // reads into the name_es field; the swap applies anywhere in the text.
                value = value.Replace("-br", "_br");
                value = value.Replace("-es", "_es");

                var albums = SimpleJSON.JSONNode.Parse(value);

                SimpleJSON.JSONArray json = albums.AsArray;

                for (int i = 0; i < json.Count; i++)
                {
                    albumCompleto.misAlbumesCompletosData.Add(JsonUtility.FromJson<MisAlbumesCompletosData>(json[i].ToString()));
                }
            }
            else
            {
                Debug.LogError(www.error);
            }
        });
    }

    public void SetAlbumData(string name)
    {
        iA = FindObjectOfType<InterfaceActions>();
        for (int i = 0; i < albumCompleto.misAlbumesCompletosData.Count; i ++)
        {
            if (albumCompleto.misAlbumesCompletosData[i].name_es == name)
            {
                int albumId = int.Parse(albumCompleto.misAlbumesCompletosData[i].id);
                iA.LoadAlbum(albumId);
            }
        }
        iA.ClosePanelAndLoadScene("Album");
    }
}
