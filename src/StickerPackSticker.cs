/*
 * Shows one sticker slot of an opened pack. SetupSticker is a coroutine that requests the image
 * through a cached request and waits for the callback to set the done flag. On success it shows
 * the number and picks a card background from the probability value. EraseData hides and clears
 * the slot again. SetStickerData must be called first, since the request reads the stored image
 * URL.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class StickerPackSticker : MonoBehaviour {
	private StickerData stickerData;
	public Image stickerImage;
	public Text stickerNumberText;
	private RectTransform myRectTransform;

	private bool transactionEnded;
	private string transactionResult;

	private RawImage cardProbabilityImage;

	private static Dictionary<string, int> fm;

	public void SetStickerData(StickerData data){
		stickerData = data;
	}

	public IEnumerator SetupSticker(){
		LoadStickerImage ();
		yield return new WaitUntil(() => (transactionEnded));

		if(!string.IsNullOrEmpty(transactionResult)) {
			if(transactionResult == "ok") {
				stickerNumberText.text = "#" + stickerData.number;


				// Probability 0 to 3 selects one of four background textures from Resources; any
				// other value keeps the current sprite.
				switch (stickerData.probability.ToString()) {
					case "0" : {
						gameObject.GetComponent<Image>().sprite = SpriteCreator.Create(Resources.Load("B_luna") as Texture2D);
						break;
					}
					case "1" : {
						gameObject.GetComponent<Image>().sprite = SpriteCreator.Create(Resources.Load("B_bronce") as Texture2D);
						break;
					}
					case "2" : {
						gameObject.GetComponent<Image>().sprite = SpriteCreator.Create(Resources.Load("B_plata") as Texture2D);
						break;
					}
					case "3" : {
						gameObject.GetComponent<Image>().sprite = SpriteCreator.Create(Resources.Load("B_oro") as Texture2D);
						break;
					}
				}

				stickerImage.gameObject.SetActive(true);
				stickerNumberText.gameObject.SetActive(true);
			} else {
				Debug.Log("Hubo un error. El mensaje de error es: " + transactionResult);
			}
		}
	}

	public void EraseData(){
		stickerNumberText.text = "#";
		stickerImage.sprite = null;
		stickerNumberText.gameObject.SetActive(false);
		stickerImage.gameObject.SetActive(false);
	}

	private void LoadStickerImage() {
		transactionEnded = false;
		// Reset before each request so a result from the previous sticker is not reused.
		transactionResult = null;

		Request.DoOnServerWithCache(stickerData.imagen, CallbackGetStickerImage, 96);
	}
	private void CallbackGetStickerImage(WWW www) {
		if(string.IsNullOrEmpty(www.error)) { //si no hay error en el llamado
			Texture2D tex = www.texture;
			// The sprite covers the full texture with its pivot at the centre.
			stickerImage.sprite = Sprite.Create (tex, new Rect(0,0,tex.width,tex.height),new Vector2(0.5f,0.5f));

			transactionResult = "ok";
		} else {
			transactionResult = www.error;
		}
			
		transactionEnded = true;
	}
}
