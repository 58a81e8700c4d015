/*
 * Keeps this component's object alive across scene loads.
 */
using UnityEngine;

public class MusicManagger : MonoBehaviour {

    void Awake()
    {
        DontDestroyOnLoad(this);
    }
}
