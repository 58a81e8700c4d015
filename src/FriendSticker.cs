/*
 * Data for one friend's sticker, with a coroutine that starts an image download and then waits one
 * end-of-frame before finishing. The callback turns a successful download into a centered
 * full-texture sprite and stores the error text otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendSticker {

	public int id;
	public int number;
	public int commentsAmount;
	public int likesAmount;
	public string imageLink;
	public Sprite image;
	public int probability;
	private bool transactionEnded;
	private string transactionResult;

	public IEnumerator SetupStickerImage() {
		bool done = false;
		SetStickerImage ();

		// This does not wait for transactionEnded, so image may still be null when the coroutine
		// finishes.
		yield return new WaitForEndOfFrame ();

		if (!string.IsNullOrEmpty (transactionResult)) {
			if (transactionResult == "ok") {
				done = true;
			} else {
				done = false;
			}
		}
	}

	private void SetStickerImage(){
		transactionEnded = false;
		transactionResult = null;
		Request.DoOnServerWithCache(imageLink , CallbackGetStickerImage, 96);
	}
	void CallbackGetStickerImage(WWW www){
		if(string.IsNullOrEmpty(www.error)){
			image = Sprite.Create(www.texture,new Rect(0,0,www.texture.width, www.texture.height),new Vector2(.5f,.5f));
			transactionResult = "ok";
		}else{
			transactionResult = www.error;
		}
		transactionEnded = true;
	}
}
