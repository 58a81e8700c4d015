/*
 * Fills the premium subscription menu's fixed Spanish texts in Awake. It routes each of three
 * purchase buttons into the buy controller's subscription flow, activating that menu first and
 * passing this menu's object along.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class PurchaseSuscriptionMenuController : MonoBehaviour {
	
	public Text mainText;
	public SignController creditsSign;
	public SignController stickerPackSign;
	public SignController challengeSign;
	public SignController swapSign;
	public SignController triviasSign;
	public SignController giftsSign;

	public TwoLinesSignController purchaseByIStoreButton;
	public SignController purchaseByPhoneButton;
	public SignController ImSuscribedButton;

	public BuyController buyMenu;

	private float price;
	private System.Globalization.CultureInfo separator = new System.Globalization.CultureInfo("en-US", false);

	public void PurchaseByIStore(){
		// The buy menu is activated before its flow starts, so it is already active when
		// StartSuscribeFlow runs.
		buyMenu.gameObject.SetActive (true);
		buyMenu.StartSuscribeFlow (BuyController.PurchaseType.ISTORE, gameObject);
	}

	public void PurchaseByPhone(){
		buyMenu.gameObject.SetActive (true);
		buyMenu.StartSuscribeFlow (BuyController.PurchaseType.PHONE, gameObject);
	}

	public void PurchaseByCode(){
		buyMenu.gameObject.SetActive (true);
		buyMenu.StartSuscribeFlow (BuyController.PurchaseType.CODE, gameObject);
	}

	void Awake () {
		
		price = 48.5f;

		mainText.text = "¿Estas listo para ser\nusuario premium?";
		creditsSign.SetText ("Créditos Diarios");
		stickerPackSign.SetText ("Más\nPaquetes");
		challengeSign.SetText ("Desafíos\nIlimitados");
		swapSign.SetText ("Intercambios\nIlimitados");
		triviasSign.SetText ("Trivias\nIlimitados");
		giftsSign.SetText ("Sorteos\nEspeciales");

		// The store button's main line uses rich-text colour tags, and its sub line is left empty.
		purchaseByIStoreButton.SetAllTexts ("<color=#4f0f3a>¡¡Quiero ser premium ahora!!</color>\n<color=#e3017d>Haz click aquí</color>", "");
		purchaseByPhoneButton.SetText ("Puedes tambíen suscribirte usando tu línea móvil");
		ImSuscribedButton.SetText ("Ya soy premium");
	}
}
