/*
 * Records each scene change in a history list and handles the device back key (Escape). In Album,
 * back reloads Album and clears the Managger flag when a specific album is open; otherwise it
 * returns to the previous scene. Elsewhere, apart from LogIn and Menu, back returns to the
 * previous scene unless that scene is LogIn or Loading.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DeviceBackBtn : MonoBehaviour {
    public List<string> sceneList;

    public string tempScene;

    public string lastScene;

	// Update is called once per frame
	void Update () {
        if(SceneManager.GetActiveScene().name != tempScene)
        {
            tempScene = SceneManager.GetActiveScene().name;
            sceneList.Add(tempScene);
        }

        if (tempScene == "Album")
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if(GameObject.Find("Managger").GetComponent<BackBtnFixAlbum>().specificAlbumSelected)
                {
                    SceneManager.LoadScene("Album");
                    GameObject.Find("Managger").GetComponent<BackBtnFixAlbum>().specificAlbumSelected = false;
                }
                else
                {
                    LoadPreviousScene();
                }
            }
        }
        else
        {
            if (tempScene != "LogIn" && tempScene != "Menu")
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // This requires at least two history entries, since index Count - 2 is the
                    // scene before the current one.
                    if (sceneList[sceneList.Count - 2] != "LogIn" && sceneList[sceneList.Count - 2] != "Loading")
                        LoadPreviousScene();
                }
            }
        }
	}

    // Going back drops the current scene and loads the one before it, without recording it again.
    void LoadPreviousScene()
    {
        sceneList.RemoveAt(sceneList.Count - 1);
        tempScene = sceneList[sceneList.Count - 1];
        SceneManager.LoadScene(tempScene);
    }
}
