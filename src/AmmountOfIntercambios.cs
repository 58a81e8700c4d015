/*
 * Shows User.data's intercambiosExtras in a label, five seconds after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class AmmountOfIntercambios : MonoBehaviour {

    public Text ammount;

	void Start () {
        Invoke("Initialize", 5f);
	}
	
    void Initialize()
    {
        ammount.text = User.data.intercambiosExtras;
    }
}
