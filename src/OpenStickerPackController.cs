/*
 * Drives the sticker-pack opening panel. It requests a pack from the server, fills five sticker
 * slots from the JSON reply and starts each slot's image load. It then shows or hides the closed
 * pack, the open pack and the end-of-opening buttons as animator state behaviours call into it.
 * Closing or reopening clears every slot first, and reopening passes the next pack to the shared
 * buy bar controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenStickerPackController : MonoBehaviour {

	public RectTransform stickerPackClosed;
	public RectTransform stickerPackOpen;

	public StickerPackSticker[] stickerInPack;

	public Animator myAnimator;

	public Button closingButton;
	public Button goToStickersBtn;
	public Button openAnotherPackageBtn;


	public void AbrirPaquete() {
		Request.SetHeader("Content-Type", string.Empty);
		Request.DoOnServer("api/v1/user/abrir_paquete", true, CallbackAbrirPaquete);
	}

	/// <summary>
	/// Reads exactly five entries from the figuritas array of the reply, and slot i gets entry i,
	/// so stickerInPack needs at least five elements. After the slots are filled, level progress is
	/// advanced by one and its Start is run again to refresh it.
	/// </summary>
	public void CallbackAbrirPaquete(WWW www) {
		Debug.LogError (www);
		if (string.IsNullOrEmpty (www.error)) {
			var node = SimpleJSON.JSONNode.Parse (www.text);
			for (int i = 0; i < 5; i++) {
				StickerData stickerData = new StickerData ();
				stickerData.id = node ["figuritas"] [i] ["id"].AsInt;
				stickerData.number = node ["figuritas"] [i] ["number"].AsInt;
				stickerData.imagen = node ["figuritas"] [i] ["image"].Value;
				stickerData.name_es = node ["figuritas"] [i] ["name-es"].Value;
				stickerData.name_br = node ["figuritas"] [i] ["name-br"].Value;
				stickerData.probability = node["figuritas"][i]["probability"].AsInt;
				Debug.Log ("Obtuve el sticker Nro " + stickerData.number);
				stickerInPack [i].SetStickerData (stickerData);
				if(stickerInPack [i] != null){
					StartCoroutine(stickerInPack [i].SetupSticker ());
				}
			}
			var progressController = FindObjectOfType<LevelProgressController>();
			progressController.updateProgressStatus(1);
			progressController.Start();

		} else {
			Debug.LogError (www.error);
		}
	}


	public void ShowStickerPackClosed(){
		stickerPackClosed.gameObject.SetActive (true);
	}

	public void ShowClosingButton(){
		closingButton.gameObject.SetActive (true);
		goToStickersBtn.gameObject.SetActive (true);
		// The button for another pack appears only while the user still holds at least one
		// unopened pack.
		if (BuyBarController.Instance.GetUserStickerPacks() > 0) {
			openAnotherPackageBtn.gameObject.SetActive (true);
		}
	}

	public void CloseTheWholeMenu(){
		stickerPackOpen.gameObject.SetActive (false);
		closingButton.gameObject.SetActive (false);
		goToStickersBtn.gameObject.SetActive (false);
		openAnotherPackageBtn.gameObject.SetActive (false);
		CleanStickersInfo ();
		// The GoingOut flag hands the exit over to the animator.
		myAnimator.SetBool ("GoingOut", true);

		//Ver tutorial shop
		var shopTutorial = FindObjectOfType<OpenPackageFromTutorial>();
		if(shopTutorial != null){
			shopTutorial.gameObject.GetComponent<Canvas>().enabled = true;
		}
	}

	public void OpenAnotherPackage(){
		// Everything is hidden first so the next pack starts again from the closed state.
		stickerPackClosed.gameObject.SetActive (false);
		stickerPackOpen.gameObject.SetActive (false);
		closingButton.gameObject.SetActive (false);
		goToStickersBtn.gameObject.SetActive (false);
		openAnotherPackageBtn.gameObject.SetActive (false);
		CleanStickersInfo ();
		BuyBarController.Instance.OpenStickerPackage ();
		ShowStickerPackClosed ();
	}

	public void JumpToMyStickerScene(){
		FindObjectOfType<Canvas>().GetComponent<InterfaceActions> ().DoLoadScene ("My Stickers");
	}

	private void CleanStickersInfo(){
		for(int i = 0; i < stickerInPack.Length; i++){
			stickerInPack [i].EraseData ();
		}
	}
}
