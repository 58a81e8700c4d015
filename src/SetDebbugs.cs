using UnityEngine;

public class SetDebbugs : MonoBehaviour {

    #region UNITY METHODS
    // Use this for initialization
    void Start()
    {
        // Turns on Unity's global logger once this object starts.
        Debug.logger.logEnabled = true;
    }
}
#endregion
