/*
 * Opens a given URL through the platform and deactivates its own object on Start.
 */
using UnityEngine;

public class CallURL : MonoBehaviour {
    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    void Start()
    {
        this.gameObject.SetActive(false);
    }
}
