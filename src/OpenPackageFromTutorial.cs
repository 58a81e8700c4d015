/*
 * Opens a sticker package and hides this tutorial canvas.
 */
using UnityEngine;

public class OpenPackageFromTutorial : MonoBehaviour {

	
	public void OpenPackage () {

        BuyBarController.Instance.OpenStickerPackage();
        gameObject.GetComponent<Canvas>().enabled = false;
	}

}
