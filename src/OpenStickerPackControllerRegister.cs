/*
 * Asks the server to open a sticker pack and fills each sticker slot from the JSON reply. The
 * other methods show or hide pack parts, chain into opening another package or load the stickers
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OpenStickerPackControllerRegister : MonoBehaviour
{
	public RectTransform stickerPackClosed;
	public RectTransform stickerPackOpen;
	public StickerPackSticker[] stickerInPack;
	public Animator myAnimator;
	public Button closingButton;

	public void AbrirPaquete()
	{
		Request.SetHeader("Content-Type", string.Empty);

		// The reply goes to CallbackAbrirPaquete.
		Request.DoOnServer("api/v1/user/abrir_paquete", true, CallbackAbrirPaquete);
	}

	public void CallbackAbrirPaquete(WWW www)
	{
		if (string.IsNullOrEmpty(www.error)) {
			var N = SimpleJSON.JSONNode.Parse (www.text);

			// One entry is read from the "figuritas" array for each slot, so the reply needs at
			// least as many entries as there are slots.
			for (int i = 0; i < stickerInPack.Length; i++) {

				StickerData sd = new StickerData ();
				sd.id = N ["figuritas"] [i] ["id"].AsInt;
				sd.number = N ["figuritas"] [i] ["number"].AsInt;
				sd.imagen = N ["figuritas"] [i] ["image"].Value;
				sd.name_es = N ["figuritas"] [i] ["name-es"].Value;
				sd.name_br = N ["figuritas"] [i] ["name-br"].Value;

				Debug.Log ("Obtuve el sticker Nro " + sd.number);
				stickerInPack [i].SetStickerData (sd);
				// Setup runs as a coroutine on this component, so it stops if this object is
				// disabled.
				StartCoroutine (stickerInPack [i].SetupSticker ());
			}
		} else {
			Debug.LogError (www.error);
		}
	}

	public void ShowStickerPackClosed()
	{
		this.stickerPackClosed.gameObject.SetActive(true);

	}

	public void ShowClosingButton()
	{
		this.closingButton.gameObject.SetActive(true);
	}

	public void CloseTheWholeMenu()
	{
		this.stickerPackOpen.gameObject.SetActive(false);
		this.closingButton.gameObject.SetActive(false);
		// The animator's "GoingOut" flag drives the exit animation.
		myAnimator.SetBool("GoingOut", true);
	}

	public void OpenAnotherPackage()
	{
		CloseTheWholeMenu();
		// The menu is disabled before the next package is opened.
		gameObject.SetActive(false);
		BuyBarController.Instance.OpenStickerPackage();
	}

	public void JumpToMyStickerScene()
	{
		GameObject.FindObjectOfType<Canvas>().GetComponent<InterfaceActions>().DoLoadScene("My Stickers");
	}

}
