/*
 * On Awake, calls User.DoCurrent right away and then every 60 seconds. Start schedules
 * LoadFriedsStickers, which is empty, two seconds later. CheckAlbum passes an album string to the
 * first CheckForAlbum found in the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuCurrent : MonoBehaviour
{
    CheckForAlbum checkForAlbum;
    public UserData data;

    void Awake()
    {
        InvokeRepeating("CheckKey", 0f, 60f);
    }

    void Start()
    {
        Invoke("LoadFriedsStickers",2f);
    }

    public void CheckKey()
    {
        User.DoCurrent();
    }

    public void CheckAlbum(string album)
    {
        checkForAlbum = FindObjectOfType<CheckForAlbum>();
        checkForAlbum.SetAlbumData(album);
    }

    public void LoadFriedsStickers()
    {
    }
}
