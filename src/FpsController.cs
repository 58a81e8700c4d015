/*
 * Keeps this object across scene loads and applies the inspector frame rate at startup. Vsync is
 * turned off because Unity ignores targetFrameRate while vSyncCount is nonzero.
 */
using UnityEngine;

public class FpsController : MonoBehaviour
{
    public int frameRate;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        SetFrameRate(frameRate);
    }

    void SetFrameRate(int ammount)
    {
        Application.targetFrameRate = ammount;
        QualitySettings.vSyncCount = 0;
    }
}
