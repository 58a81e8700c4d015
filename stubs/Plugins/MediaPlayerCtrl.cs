// Stand-in for the Easy Movie Texture plugin's MediaPlayerCtrl component: the members the game
// calls. It plays nothing: there is no video decoder here, so no frame is ever produced.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public string m_strFileName;

    public void Play()
    {
        Debug.Log("MediaPlayerCtrl: not playing \"" + m_strFileName + "\" (no video player here)");
    }

    public void Stop()
    {
    }

    /// <summary>The current video frame; null, as no frame is ever decoded.</summary>
    public Texture2D GetVideoTexture()
    {
        return null;
    }
}
