/*
 * Runs the menu that trades credits for sticker packs at a fixed price of 15 credits each. On
 * enable it takes the user's credits when user data is loaded. It then shows either a
 * not-enough-credits layout or a slider bounded by how many packs those credits cover. Buying
 * sends the amount to the server and waits in a coroutine until the callback sets the shared
 * static result and done flag. It then shows a success or error pop-up and rebuilds the menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PacksMenuController : MonoBehaviour {
	
	public SignController PriceBarAsset;
	public Text questionTextAsset;
	public Text notEnoughCreditsTextAsset;

	public CustomizeSliderController buyBarAmountSelector;

	public SignController totalCreditsAmountAsset;

	public Button buttonAssetBuyStickerPack;
	public Button buttonAssetBuyCredits;
	
	public PopUpController popUpController;
	public RectTransform waitingPanel;

	private int userCredits;
	private int stickerPackPrice;
	private int maxStickerPackAmountAvailable;
	private int amountOfStickerPackageBought;

	private SignController buttonTextBuyStickerPacks;
	private SignController buttonTextBuyCredits;

	/// <summary>
	/// These are static, so all instances share them: the request callback writes them, and the buy
	/// coroutine waits on operationDone and then reads result.
	/// </summary>
	private static bool operationDone;
	private static string result;

	public GameObject parentForAnim;
	public GameObject starsPrefab;

	/// <summary>
	/// Plays the star animation placed first among its siblings, then starts the purchase
	/// coroutine.
	/// </summary>
	public void BuyStickersPackSelected(){
		parentForAnim.GetComponent<Animator>().enabled = true;
		GameObject stars = Instantiate(starsPrefab, parentForAnim.transform);
		stars.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		stars.transform.SetAsFirstSibling();
		StartCoroutine (BuyStickerPacks ());
	}

	private void UpdateCreditSituation(){
		// Credits arrive in the user data as a string, and int.Parse throws if it is not an
		// integer.
		userCredits = int.Parse(User.userData["credits"]);
		stickerPackPrice = 15;
	}

	private void SetPurchasePackMenu () {
		// With no user data loaded, the credits from Awake stay.
		if (User.userData.Count != 0) {
			UpdateCreditSituation();
		}

		if (userCredits < stickerPackPrice){
			notEnoughCreditsTextAsset.gameObject.SetActive(true);
			questionTextAsset.gameObject.SetActive(false);
			buyBarAmountSelector.gameObject.SetActive(false);
			totalCreditsAmountAsset.gameObject.SetActive(false);
			buttonAssetBuyStickerPack.gameObject.SetActive(false);
			buttonAssetBuyCredits.gameObject.SetActive(true);
			buttonTextBuyCredits.SetText("Comprar Créditos");
		}else{
			notEnoughCreditsTextAsset.gameObject.SetActive(false);
			questionTextAsset.gameObject.SetActive(true);
			buyBarAmountSelector.gameObject.SetActive(true);
			totalCreditsAmountAsset.gameObject.SetActive(true);
			buttonAssetBuyCredits.gameObject.SetActive(false);
			buttonAssetBuyStickerPack.gameObject.SetActive(true);
			if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				buttonTextBuyStickerPacks.SetText("Trocar");
			}else{
				buttonTextBuyStickerPacks.SetText("Canjear");
			} 
			buyBarAmountSelector.SetSelectedValue(0);
			// The upper bound uses integer division, e.g. 47 credits at 15 each allows 47/15 = 3
			// packs; this branch guarantees it is at least 1.
			buyBarAmountSelector.SetMinMaxValue(1, userCredits/stickerPackPrice);
		}
	}

	private void UpdateFinalCost(){
		// Uses the truncated integer slider value, e.g. 3 packs show 45 Créditos.
		totalCreditsAmountAsset.SetText(buyBarAmountSelector.GetSelectedValue()*stickerPackPrice + " Créditos");
	}

	public void PackageExchangeOk(){
		waitingPanel.gameObject.SetActive (false);
		// Passes the packs gained and the credits spent (amount times price, e.g. 2 packs cost 30)
		// to the buy bar controller.
		BuyBarController.Instance.UpdateStickerPacks (buyBarAmountSelector.GetSelectedValue ());
		BuyBarController.Instance.UpdateCredits (-(buyBarAmountSelector.GetSelectedValue () * stickerPackPrice));
		BuyBarController.Instance.Shop ();
		popUpController.gameObject.SetActive (true);
		if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
			popUpController.SetSignMessage ("¡Sucesso comercial!");
		}else{
			popUpController.SetSignMessage ("¡Canje Exitoso!");
		}
		popUpController.SetButtonText ("Continuar");

		// Pressing the button then opens a pack through the buy bar controller; the pop-up drops
		// this listener when it is disabled.
		popUpController.SetOnClickDelegate (BuyBarController.Instance.OpenStickerPackage);
	}

	public void PackageExchangeErrorNotEnoughCredits(){
		waitingPanel.gameObject.SetActive (false);
		popUpController.gameObject.SetActive (true);
		if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
			popUpController.SetSignMessage ("Você não tem créditos suficientes");
		}else{
			popUpController.SetSignMessage ("No tienes suficientes creditos");
		}
		popUpController.SetButtonText ("Continuar");
	}

	public void PackageExchangeErrorUnknown(){
		waitingPanel.gameObject.SetActive (false);
		popUpController.gameObject.SetActive (true);
		if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
			popUpController.SetSignMessage ("Opa, algo deu errado");
		}else{
			popUpController.SetSignMessage ("Ups, algo ha fallado");
		}
		popUpController.SetButtonText ("Continuar");
		// Logs whatever result holds, which may be null or the request's error text.
		Debug.Log (result);
	}
	
	private IEnumerator BuyStickerPacks()
	{
		// Both values are reset before the request so a value left by an earlier purchase is not
		// read.
		operationDone = false;
		result = null;
		ComprarPaquete(buyBarAmountSelector.GetSelectedValue());
		waitingPanel.gameObject.SetActive (true);

		// Resumes on the first frame after CallbackComprarPaquete sets operationDone.
		yield return new WaitUntil(() => operationDone);

		// Only "paquete.compraOk" counts as success; an error text starting with "412" is the
		// not-enough-credits case.
		if(result == "paquete.compraOk"){
			PackageExchangeOk();
			GoogleAnalyticsV4.instance.LogEvent("Flujo  Compra de creditos / Suscripcion", "Creditos_Canjearxpaquetes_OK", "Cuando se canjean creditos por paquetes",0);
		}else if(result != null && result.StartsWith("412")){
			PackageExchangeErrorNotEnoughCredits();
			GoogleAnalyticsV4.instance.LogEvent("Flujo  Compra de creditos / Suscripcion", "Creditos_Canjearxpaquetes_SinCredito", "Cuando se quiere canjear creditos por paquetes pero no tienes credito",0);
		}else {
			PackageExchangeErrorUnknown();
			GoogleAnalyticsV4.instance.LogEvent("Flujo  Compra de creditos / Suscripcion", "Creditos_Canjearxpaquetes_Error", "",0);
		}
		
		// Rebuilds the menu afterwards from whatever credits the user data now holds.
		SetPurchasePackMenu();
	}

	private void ComprarPaquete(int cantidad) {
		// The pack count is appended to the endpoint path.
		Request.DoOnServer("api/v1/user/comprar_paquetes/" + cantidad.ToString(), true, CallbackComprarPaquete);
	}
	private void CallbackComprarPaquete(WWW www) {
		if (string.IsNullOrEmpty(www.error)) {
			var node = SimpleJSON.JSONNode.Parse(www.text);
			// A reply with no error but any other result code leaves result null, which the
			// coroutine treats as an unknown error.
			if(node["resultCode"].Value == "paquete.compraOk") {
				GoogleAnalyticsV4.instance.LogEvent("discharge", "ok", "paquete", 0);
				result = node["resultCode"].Value;
				Debug.Log(node["resultCode"].Value);
			}
		} else {
			GoogleAnalyticsV4.instance.LogEvent("discharge", "error", "paquete", 0);
			result = www.error;
			Debug.LogError(www.error);
		}
		// Set last on every path, so the coroutine reads result only once it is final.
		operationDone = true;
	}

	void Awake () {
		
		// Without loaded user data the menu starts at zero credits, which selects the
		// not-enough-credits layout.
		if (User.userData.Count == 0) {
			userCredits = 0;
			stickerPackPrice = 15;
		} else {
			UpdateCreditSituation();
		}

		// Cached here because SetPurchasePackMenu, first called from OnEnable, writes the button
		// labels through these components.
		buttonTextBuyStickerPacks = buttonAssetBuyStickerPack.GetComponent<SignController>();
		buttonTextBuyCredits = buttonAssetBuyCredits.GetComponent<SignController>();
	}

	void OnEnable () {
		SetPurchasePackMenu ();
		if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE) {
			PriceBarAsset.SetText ("1 Pacote = " + stickerPackPrice + " Creditos");
			questionTextAsset.text = "Quantos pacotes você?";
			notEnoughCreditsTextAsset.text = "Você não tem créditos suficientes para resgatar um pacote";
		} else {
			PriceBarAsset.SetText ("1 Paquete = " + stickerPackPrice + " Creditos");
			questionTextAsset.text = "¿cuántos paquetes quieres?";
			notEnoughCreditsTextAsset.text = "No Tienes Créditos suficientes para canjear un paquete";
		}
	}
	
	void Update () {
		// Refreshed each frame while at least one pack is affordable.
		if (userCredits >= stickerPackPrice) {
			UpdateFinalCost ();
		}
	}
}
