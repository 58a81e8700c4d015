/*
 * Sets a sign's text and fades its image and text to one alpha value, with the image also reset to
 * white.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignController : MonoBehaviour {

	public Text signText;
	private Image sign;

	public void SetText (string signMessage) {
		signText.text = signMessage;
	}

	public void SetAlfa (float alfaValue) {
		sign.color = new Color (1f, 1f, 1f, alfaValue);
		signText.color = new Color (signText.color.r, signText.color.g, signText.color.b, alfaValue);
	}

	void Awake(){
		sign = gameObject.GetComponent<Image> ();
	}
}
