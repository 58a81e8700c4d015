using UnityEngine;

public class AndroidBars : MonoBehaviour {

    void Start () {
    
    }

    public void SetPink()
    {
        #if UNITY_ANDROID
	    using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
	        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
	        jo.Call ("Pink");
        }
        #endif
    }

    public void SetCyan()
    {
        #if UNITY_ANDROID
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call ("Cyan");
        }
        #endif
    }

    public void NotVisible()
    {
        #if UNITY_ANDROID
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call ("NotVisible");
        }
        #endif
    }
}
