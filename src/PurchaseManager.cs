/*
 * Sells coin packs and a subscription in two ways: through the app store via Unity Purchasing, and
 * through carrier billing, where a PIN is sent to the entered phone number and confirmed against
 * the game server. A single persistent component, created by the static constructor, owns the
 * store controller and a country → carrier → pack catalogue built from the server's pack list,
 * which the static query methods read. Every public flow is a coroutine that clears the static
 * ready flag, fires a server request or store purchase, waits until a callback sets ready again,
 * and then maps the static response string to one of its callbacks. Store purchases take the
 * longer path BuyProductID → ProcessPurchase → ConfirmIAPPurchase or ConfirmIAPSubscription →
 * server callback, which sets readyIAP, which in turn sets ready. Because ready and response are
 * single static fields, each flow depends on being the only one in flight between clearing ready
 * and reading response.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections;
using System.Collections.Generic;

public class PurchaseManager : MonoBehaviour, IStoreListener {
	/// <summary>
	/// Set by the static constructor and used wherever an instance member is needed: the country
	/// dictionary, StartCoroutine and the Unity Purchasing listener callbacks.
	/// </summary>
	static PurchaseManager instance;

	/// <summary>
	/// Completion flag shared by every flow: each coroutine sets it false before starting work and
	/// waits until a callback sets it true. It stays true until the next flow clears it.
	/// </summary>
	static bool ready = false;
	/// <summary>
	/// Separate flag for the server confirmation of a store purchase, so the confirmation coroutine
	/// can wait on it while ready keeps meaning that the whole store purchase has finished.
	/// </summary>
	static bool readyIAP = false;
	/// <summary>
	/// Result of the last finished operation: a server status or error code, a Unity Purchasing
	/// failure reason, or one of the strings PurchaseDone, PurchaseFailed, ProductUnavailable and
	/// PurchasingUnavailable set in this class.
	/// </summary>
	static string response;
	/// <summary>
	/// Catalogue keyed by the country name received from the server; filled only by
	/// CallbackLoadPacks and read by the Get* queries, whose dictionary indexers throw
	/// KeyNotFoundException for a name that was not loaded.
	/// </summary>
	Dictionary<string, CountryData> countries;

	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	/// <summary>
	/// Cross-platform product ids registered as consumables in InitializePurchasing and matched
	/// against definition.id in ProcessPurchase and OnPurchaseFailed.
	/// </summary>
	public static string CREDITS_PACK_1 = "com.terra.valralia.stickergame.pack1us";
	public static string CREDITS_PACK_2 = "com.terra.valralia.stickergame.pack2us";
	public static string CREDITS_PACK_3 = "com.terra.valralia.stickergame.pack5us";
	/// <summary>
	/// Generic id of the subscription product; InitializePurchasing maps it to the per-store ids
	/// below, so purchases and callbacks use this value while each store sees its own id.
	/// </summary>
	public static string SUSCRIPTION    = "subscription";
	// Products IDs asignados por el banco. Este id lo devolvemos para usar la biblioteca de Google.
	static string APPLESUSCRIPTION      = "com.terra.valralia.stickergame.premium4us";
	static string GOOGLEPLAYSUSCRIPTION = "com.terra.valralia.stickergame.suscripcion4us";

	/// <summary>
	/// Counts consecutive BuyProductID attempts made while the store controller is not ready; reset
	/// to zero by any attempt that finds it ready and when the attempts give up.
	/// </summary>
	static int transactionIntents = 0;

	/// <summary>
	/// One minimum area-code length shared by every country; GetCountryLocalAreaCodeMinLength
	/// returns it whatever country is asked for.
	/// </summary>
	public static int localAreaPhoneCodeMinNumberAmount = 2;

	/// <summary>
	/// Store pack list filled by CallbackForStoresPacks; GetPacksCoinPacks hands out this same list
	/// object for the company name "Google", so changes made through the returned list show up
	/// here.
	/// </summary>
	public static List<StorePacksData> myStorePackdata = new List<StorePacksData>(); 

	/// <summary>
	/// Runs once, before the first use of any static member, so every static method can rely on
	/// instance and its countries dictionary existing. The new GameObject has no PurchaseManager
	/// yet, so AddComponent always runs; DontDestroyOnLoad keeps the object across scene loads.
	/// </summary>
	static PurchaseManager () {
		GameObject go = new GameObject("PurchaseManager");
		instance = go.GetComponent<PurchaseManager>();
		if(instance == null)					instance = go.AddComponent<PurchaseManager>();
		DontDestroyOnLoad(instance);

		instance.countries = new Dictionary<string, CountryData>();
	}

	//---//

	public static IEnumerator InitialLoad(System.Action callback) {
		// Starts both catalogue requests and, the first time, Unity Purchasing initialization,
		// then waits for ready. Only CallbackLoadPacks sets ready on this path, so the callback
		// runs once the carrier catalogue has arrived, whether or not the store pack list or store
		// initialization has finished. Each call appends the store pack list again, because
		// CallbackForStoresPacks adds to myStorePackdata without clearing it.
		instance.LoadPacks();
		ready = false;
		if (m_StoreController == null) {
			instance.InitializePurchasing();
		}
		yield return new WaitUntil(() => ready);
		callback ();
	}

	/// <summary>
	/// Asks the server whether the phone number is already subscribed.
	/// CallbackValidateAlreadySubscribedUser reduces the reply to a single code: OK, the
	/// app-timeout code and the phone-used-by-other-user code each have their own callback, and any
	/// other value goes to callbackError.
	/// </summary>
	public static IEnumerator ConfirmPhoneSuscribed (PhoneSuscriptionValidationData data, System.Action callbackOk, System.Action callbackErrorTimeOut, System.Action callbackErrorPhoneUsed, System.Action callbackError) {
		WWWForm form = new WWWForm ();
		form.AddField ("country", data.countryId);
		form.AddField ("phone", data.phoneNumber);
		form.AddField ("areaCode", data.codeArea);
		form.AddField ("carrier", data.phoneCompanyId);

		ready = false;
		ValidateAlreadySubscribedUser (form);
		yield return new WaitUntil (() => ready);
		if (response == "OK") {
			callbackOk ();

		} else if (response == "error.AppTimeout") {
			callbackErrorTimeOut ();

		} else if (response == "subscription.tcb.phoneUsedByOtherUser") {
			callbackErrorPhoneUsed();

		} else
			callbackError ();

	}
 
	public static IEnumerator SendPinToPhone (PhonePaymentData data, System.Action callbackOk, System.Action callbackErrorTimeOut, System.Action callbackErrorWrongData, System.Action callbackError) {
		WWWForm form = new WWWForm ();
		// The phone is sent as one digit string built by concatenation: international code "1",
		// area code 234 and number 5678 give "12345678".
		form.AddField ("phone", data.internationalCodeArea + data.codeArea.ToString () + data.phoneNumber.ToString ());
		form.AddField ("carrierId", data.phoneCompanyId);
		// Both ids go through int.Parse, which throws FormatException on an empty string;
		// GetPhoneCompanyId returns string.Empty when the company name is not found. The flag
		// tells the server whether the chosen pack code is a subscription pack in a country with
		// this phone code.
		if (IsSuscription(data.internationalCodeArea,int.Parse(data.phoneCompanyId),int.Parse(data.packCode))) {
			form.AddField ("suscription", 1);
		} else {
			form.AddField ("suscription", 0);
		}

		ready = false;
		sendPin (form);
		yield return new WaitUntil (() => ready);
		if(response == "OK") {
			callbackOk();

		}else if(response == "error.AppTimeout") {
			callbackErrorTimeOut();

		}else if(response == "subscription.cantSendPin") {
			callbackErrorWrongData();
		
		}else
			callbackError();

	}

	/// <summary>
	/// Confirms a coin pack purchase billed through the carrier by sending the PIN the player
	/// received; packCode must parse as an integer. It follows the same wait-and-map pattern as
	/// SendPinToPhone, and unmatched responses are also written to the log.
	/// </summary>
	public static IEnumerator ConfirmSentPinForPackPurchase (PhonePaymentData data, System.Action callbackOk, System.Action callbackErrorTimeOut, System.Action callbackErrorPinNotSent, System.Action callbackError) {
		WWWForm form = new WWWForm ();
		form.AddField ("packCode", int.Parse(data.packCode));
		form.AddField ("phone", data.internationalCodeArea + data.codeArea.ToString() + data.phoneNumber.ToString());
		form.AddField ("carrierId", data.phoneCompanyId);
		form.AddField ("pin", data.pin);
		
		ready = false;
		BuyCreditsTCB(form);
		yield return new WaitUntil (() => ready);
		if(response == "OK") {
			callbackOk();

		}else if(response == "error.AppTimeout") {
			callbackErrorTimeOut();
			
		}else if(response == "subscription.cantSendPin") {
			callbackErrorPinNotSent();
			
		}else{
			callbackError();
			Debug.Log (response);
		}
	}

	/// <summary>
	/// Subscription counterpart of ConfirmSentPinForPackPurchase. Its success code comes from the
	/// server's "result" field rather than "status" (see CallbackSuscribeTCB), and a phone already
	/// used by another user gets its own callback.
	/// </summary>
	public static IEnumerator ConfirmSentPinForSuscription (PhonePaymentData data, System.Action callbackOk, System.Action callbackErrorTimeOut, System.Action callbackErrorPinNotSent, System.Action callbackPhoneAlreadySuscribed, System.Action callbackError) {
		WWWForm form = new WWWForm ();
		form.AddField ("packCode", int.Parse(data.packCode));
		form.AddField ("phone", data.internationalCodeArea + data.codeArea.ToString() + data.phoneNumber.ToString());
		form.AddField ("carrierId", data.phoneCompanyId);
		form.AddField ("pin", data.pin);
		
		ready = false;
		SuscribeTCB(form);
		yield return new WaitUntil (() => ready);
		if(response == "OK") {
			callbackOk();

		}else if(response == "error.AppTimeout") {
			callbackErrorTimeOut();
			
		}else if(response == "subscription.cantSendPin") {
			callbackErrorPinNotSent();

		}else if(response == "subscription.tcb.phoneUsedByOtherUser") {
			callbackPhoneAlreadySuscribed();
			
		}else{
			callbackError();
			Debug.Log (response);
		}
	}

	//--//

	public IEnumerator ConfirmIAPSubscription (string purchaseToken) {
		// Runs as a coroutine started from ProcessPurchase, which is why it is an instance method.
		// It waits on readyIAP for the server's answer and then sets ready, which releases
		// PurchaseSuscriptionPackByIStore to read the response the server callback left.
		WWWForm form = new WWWForm ();
		form.AddField ("purchaseToken", purchaseToken);

		readyIAP = false;
		InformSuscribedByStore (form);
		yield return new WaitUntil (() => readyIAP);
		ready = true;
	}

	/// <summary>
	/// Coin pack counterpart of ConfirmIAPSubscription: posts the purchase token and the product
	/// id, then bridges readyIAP to ready for PurchaseCoinPackByIStore. The test field is always
	/// sent as 0.
	/// </summary>
	public IEnumerator ConfirmIAPPurchase (string purchaseToken, string packID) {
		WWWForm form  = new WWWForm ();
		form.AddField ("purchaseToken", purchaseToken);
		form.AddField ("packAndroidId", packID);
		form.AddField ("test", 0);

		readyIAP = false;
		InformPurchasedByStore (form);
		yield return new WaitUntil (() => readyIAP);		
		ready = true;
	}

	/// <summary>
	/// Clears response so a previous result cannot leak into this one, starts the store purchase
	/// and waits for ready. ready is set by BuyProductID when no purchase can start, by
	/// OnPurchaseFailed, by the unrecognized-product branch of ProcessPurchase, or by
	/// ConfirmIAPPurchase after the server replies. Only PurchaseDone counts as success; the false
	/// passed with the error marks a coin pack rather than a subscription.
	/// </summary>
	public static IEnumerator PurchaseCoinPackByIStore (string coinPackId, System.Action callbackOk, System.Action<string, bool> CallbackError) {
		ready = false;
		response = string.Empty;

		/// Se hace la compra, y se espera la respuesta
		switch (coinPackId) {
		case "com.terra.valralia.stickergame.pack1us":
			BuyProductID (PurchaseManager.CREDITS_PACK_1);
			break;
		case "com.terra.valralia.stickergame.pack2us":
			BuyProductID (PurchaseManager.CREDITS_PACK_2);
			break;
		case "com.terra.valralia.stickergame.pack5us":
			BuyProductID (PurchaseManager.CREDITS_PACK_3);
			break;
		default:
			Debug.Log ("Error en el paquete ingresado");
			break;
		}
		yield return new WaitUntil (() => ready);
		
		if (response == "PurchaseDone") {	// Se completó la compra
			callbackOk ();
		} else { // Error
			CallbackError (response, false);
		}
	}

	/// <summary>
	/// Buys the subscription through its generic id and waits like PurchaseCoinPackByIStore; the
	/// true passed with the error marks the subscription case.
	/// </summary>
	public static IEnumerator PurchaseSuscriptionPackByIStore (System.Action callbackOk, System.Action<string, bool> CallbackError) {
		ready = false;
		response = string.Empty;

		BuyProductID (PurchaseManager.SUSCRIPTION);
		yield return new WaitUntil (() => ready);

		Debug.Log ("PurchaseSuscriptionPackByIStore " + response);

		if (response == "PurchaseDone") {
			callbackOk ();
		} else {
			CallbackError (response, true);
		}
	}

	/// <summary>
	/// Registers three consumables and one subscription with Unity Purchasing; the IDs object maps
	/// the generic SUSCRIPTION id to a different store-specific id for the Apple App Store and for
	/// Google Play. UnityPurchasing.Initialize reports back through OnInitialized or
	/// OnInitializeFailed. Neither of these sets ready, so callers learn of success only through
	/// IsInitialized.
	/// </summary>
	void InitializePurchasing() {
		// Si ya se inicializó, ignore
		if (IsInitialized()) {
			return;
		}

		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct(CREDITS_PACK_1, ProductType.Consumable);
		builder.AddProduct(CREDITS_PACK_2, ProductType.Consumable);
		builder.AddProduct(CREDITS_PACK_3, ProductType.Consumable);

		IDs ids = new IDs();
		ids.Add(APPLESUSCRIPTION, "AppleAppStore");
		ids.Add(GOOGLEPLAYSUSCRIPTION, "GooglePlay");
		builder.AddProduct(SUSCRIPTION, ProductType.Subscription, ids);

		// Se inician la compras
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// Registers the same product set as InitializePurchasing, then makes a fresh purchase attempt
	/// for productID. BuyProductID is called right after Initialize; if the controller is still
	/// null at that point it comes back here, and transactionIntents bounds this chain to five
	/// retries before response becomes PurchasingUnavailable.
	/// </summary>
	void ReInitializePurchasing(string productID) {
		// Si ya se inicializó, ignore
		if (IsInitialized()) {
			return;
		}
		
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct(CREDITS_PACK_1, ProductType.Consumable);
		builder.AddProduct(CREDITS_PACK_2, ProductType.Consumable);
		builder.AddProduct(CREDITS_PACK_3, ProductType.Consumable);

		IDs ids = new IDs();
		ids.Add(APPLESUSCRIPTION, "AppleAppStore");
		ids.Add(GOOGLEPLAYSUSCRIPTION, "GooglePlay");
		builder.AddProduct(SUSCRIPTION, ProductType.Subscription, ids);
		
		// Se inician la compras
		UnityPurchasing.Initialize(this, builder);
		BuyProductID(productID);
	}

	/// <summary>
	/// Reports ready only once OnInitialized has stored both the controller and the extension
	/// provider; each missing one is logged.
	/// </summary>
	private static bool IsInitialized() {
		if(m_StoreController == null)
			Debug.Log("INICIALIZANDO: m_StoreController = NULL");
		if(m_StoreExtensionProvider == null)
			Debug.Log("INICIALIZANDO: m_StoreExtensionProvider = NULL");
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	/// <summary>
	/// Starts a store purchase or reports why it cannot. A found and available product goes to
	/// InitiatePurchase, and the outcome arrives later through ProcessPurchase or OnPurchaseFailed;
	/// a missing or unavailable product sets ProductUnavailable and ready at once. While the store
	/// is not initialized, attempts one to five re-run initialization; the sixth consecutive call
	/// sets PurchasingUnavailable and resets the counter.
	/// </summary>
	static void BuyProductID(string productId) {
		if (IsInitialized ()) {  
			Product product = m_StoreController.products.WithID (productId); 
			if (product != null && product.availableToPurchase) {
				Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase (product);
			} else {
				Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				response = "ProductUnavailable";
				ready = true;
			}
			transactionIntents = 0;

		} else if (transactionIntents < 5) {
			transactionIntents++;
			Debug.Log("BuyProductID FAIL. Transaction Intent: " + transactionIntents);
			instance.ReInitializePurchasing (productId);
		} else {
			Debug.Log ("BuyProductID FAIL. Not initialized.");
			transactionIntents = 0;
			response = "PurchasingUnavailable";
			ready = true;
		}
	}

	/// <summary>
	/// Unity Purchasing callback; storing both objects is what makes IsInitialized return true.
	/// </summary>
	public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
		
		Debug.Log("OnInitialized: PASS");
	}

	/// <summary>
	/// Only logs the reason; the controller stays null, so the next BuyProductID call takes the
	/// retry path.
	/// </summary>
	public void OnInitializeFailed (InitializationFailureReason error) {
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	/// <summary>
	/// Handles a completed store purchase by product id. For each known product it logs analytics
	/// events and, when a receipt exists, pulls the purchase token out of the receipt and starts
	/// the matching server confirmation coroutine, which sets ready later. Only an unrecognized id
	/// sets a result here directly.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		if (String.Equals (args.purchasedProduct.definition.id, CREDITS_PACK_1, StringComparison.Ordinal)) {
			GoogleAnalyticsV4.instance.LogEvent("discharge","ok",args.purchasedProduct.definition.id.ToString(),0);
			GoogleAnalyticsV4.instance.LogEvent("Flujo  Compra de creditos / Suscripcion", "Creditos_Compra_Pack1_TC_OK", string.Empty, 0);

			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

			Debug.Log("Google Purchase receipt:" + args.purchasedProduct.receipt);

			if (args.purchasedProduct.hasReceipt) {

				// The Unity receipt is JSON whose Payload field holds another JSON document as a
				// string. That document's json field is a third JSON string containing
				// purchaseToken, so the text is parsed three times.
				var wrapper = SimpleJSON.JSON.Parse (args.purchasedProduct.receipt);		// Go to json

				var payloadString = (string)wrapper ["Payload"];							// The Payload is a string in the receipt (ugh), so we have to load it again in a separated node 
				var receiptPayload = SimpleJSON.JSON.Parse (payloadString);

				var jsonString = (string)receiptPayload ["json"];
				var receiptJson = SimpleJSON.JSON.Parse (jsonString);

				string purchaseToken = (string)receiptJson ["purchaseToken"];
				// Debemos conectarnos con nuestro servidor y hacer un POST:
				StartCoroutine(ConfirmIAPPurchase (purchaseToken, CREDITS_PACK_1));
			}
		} else if (String.Equals (args.purchasedProduct.definition.id, CREDITS_PACK_2, StringComparison.Ordinal)) {
			GoogleAnalyticsV4.instance.LogEvent("discharge","ok",args.purchasedProduct.definition.id.ToString(),0);
			GoogleAnalyticsV4.instance.LogEvent("Flujo  Compra de creditos / Suscripcion", "Creditos_Compra_Pack2_TC_OK", string.Empty, 0);

			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			
			Debug.Log("Google Purchase receipt:" + args.purchasedProduct.receipt);
			
			if (args.purchasedProduct.hasReceipt) {
				
				var wrapper = SimpleJSON.JSON.Parse (args.purchasedProduct.receipt);		// Go to json
				
				var payloadString = (string)wrapper ["Payload"];							// The Payload is a string in the receipt (ugh), so we have to load it again in a separated node 
				var receiptPayload = SimpleJSON.JSON.Parse (payloadString);
				
				var jsonString = (string)receiptPayload ["json"];
				var receiptJson = SimpleJSON.JSON.Parse (jsonString);
				
				string purchaseToken = (string)receiptJson ["purchaseToken"];
				// Debemos conectarnos con nuestro servidor y hacer un POST:
				StartCoroutine(ConfirmIAPPurchase (purchaseToken, CREDITS_PACK_2));
			}
		} else if (String.Equals (args.purchasedProduct.definition.id, CREDITS_PACK_3, StringComparison.Ordinal)) {
			GoogleAnalyticsV4.instance.LogEvent("discharge","ok",args.purchasedProduct.definition.id.ToString(),0);
			GoogleAnalyticsV4.instance.LogEvent("Flujo  Compra de creditos / Suscripcion", "Creditos_Compra_Pack3_TC_OK", string.Empty, 0);

			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

			Debug.Log("Google Purchase receipt:" + args.purchasedProduct.receipt);
			
			if (args.purchasedProduct.hasReceipt) {
				
				var wrapper = SimpleJSON.JSON.Parse (args.purchasedProduct.receipt);		// Go to json
				
				var payloadString = (string)wrapper ["Payload"];							// The Payload is a string in the receipt (ugh), so we have to load it again in a separated node 
				var receiptPayload = SimpleJSON.JSON.Parse (payloadString);
				
				var jsonString = (string)receiptPayload ["json"];
				var receiptJson = SimpleJSON.JSON.Parse (jsonString);
				
				string purchaseToken = (string)receiptJson ["purchaseToken"];
				// Debemos conectarnos con nuestro servidor y hacer un POST:
				StartCoroutine(ConfirmIAPPurchase (purchaseToken, CREDITS_PACK_3));
			}
		}else if (String.Equals (args.purchasedProduct.definition.id, SUSCRIPTION, StringComparison.Ordinal)) {
			GoogleAnalyticsV4.instance.LogEvent("discharge","ok",args.purchasedProduct.definition.id.ToString(),0);
			GoogleAnalyticsV4.instance.LogEvent("application","subscription","ok",0);
			GoogleAnalyticsV4.instance.LogEvent("Flujo  Compra de creditos / Suscripcion", "Susc_Men_TC_OK", string.Empty, 0);

			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

			Debug.Log("Google Purchase receipt:" + args.purchasedProduct.receipt);
			
			if (args.purchasedProduct.hasReceipt) {
				
				var wrapper = SimpleJSON.JSON.Parse (args.purchasedProduct.receipt);		// Go to json
				
				var payloadString = (string)wrapper ["Payload"];							// The Payload is a string in the receipt (ugh), so we have to load it again in a separated node 
				var receiptPayload = SimpleJSON.JSON.Parse (payloadString);
				
				var jsonString = (string)receiptPayload ["json"];
				var receiptJson = SimpleJSON.JSON.Parse (jsonString);
				
				string purchaseToken = (string)receiptJson ["purchaseToken"];
				// Debemos conectarnos con nuestro servidor y hacer un POST:
				StartCoroutine(ConfirmIAPSubscription (purchaseToken));
			}
		} else {
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
			response = "PurchaseFailed";
			ready = true;
		}
		

		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}
	
	/// <summary>
	/// Unity Purchasing failure callback. It logs the store-specific id but compares the generic
	/// definition.id for analytics. It then sets response to the failure reason's enum name, for
	/// example UserCancelled, which the waiting purchase coroutine passes to its error callback.
	/// </summary>
	public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason) {
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		if (String.Equals (product.definition.id, SUSCRIPTION, StringComparison.Ordinal)) {
			GoogleAnalyticsV4.instance.LogEvent("application","subscription","err",0);
		}
		
		GoogleAnalyticsV4.instance.LogEvent("discharge","error",product.definition.id.ToString(),0);
		if (String.Equals (product.definition.id, CREDITS_PACK_1, StringComparison.Ordinal)) {
			GoogleAnalyticsV4.instance.LogEvent("Flujo  Compra de creditos / Suscripcion", "Creditos_Compra_Pack1_TC_Error", string.Empty, 0);
		}else if (String.Equals (product.definition.id, CREDITS_PACK_2, StringComparison.Ordinal)) {
			GoogleAnalyticsV4.instance.LogEvent("Flujo  Compra de creditos / Suscripcion", "Creditos_Compra_Pack2_TC_Error", string.Empty, 0);
		}else if (String.Equals (product.definition.id, CREDITS_PACK_3, StringComparison.Ordinal)) {
			GoogleAnalyticsV4.instance.LogEvent("Flujo  Compra de creditos / Suscripcion", "Creditos_Compra_Pack3_TC_Error", string.Empty, 0);
		}
		if (String.Equals (product.definition.id, SUSCRIPTION, StringComparison.Ordinal)) {
			GoogleAnalyticsV4.instance.LogEvent("Flujo  Compra de creditos / Suscripcion", "Susc_Men_TC_Error", string.Empty, 0);
		}
		
		response = failureReason.ToString();
		ready = true;
	}

	//--//

	public static List<string> GetCountriesWithCoinPacks () {
		// Lists every country in the catalogue, whatever packs its carriers hold, sorted with the
		// default string comparer.
		List<string> countries = new List<string>();
		foreach(string country in instance.countries.Keys) {
			if(!countries.Contains(country)) {
				countries.Add(country);
			}
		}
		countries.Sort();
		return countries;
	}

	/// <summary>
	/// A country is listed when at least one of its carriers has a non-null subscriptionPacks
	/// array; hasSuscriptionPack ends the carrier loop after the first hit, so each country is
	/// added once.
	/// </summary>
	public static List<string> GetCountriesWithSuscriptions () {
		List<string> countries = new List<string>();
		foreach (string country in instance.countries.Keys) {
			bool hasSuscriptionPack = false;
			for (int i = 0; i < instance.countries [country].companies.Length && !hasSuscriptionPack; i++) {
				if (instance.countries [country].companies [i].subscriptionPacks != null) {
					countries.Add (country);
					hasSuscriptionPack = true;
				}
			}
		}
		countries.Sort();
		return countries;
	}

	/// <summary>
	/// Returns the server id of the country; like the other lookups below, it throws
	/// KeyNotFoundException for a name not in the catalogue.
	/// </summary>
	public static int GetCountryId(string countryName) {
		return instance.countries [countryName].id;
	}

	/// <summary>
	/// Returns the country's carrier names, sorted; a name repeats only if the server sends two
	/// carriers with the same name and different ids.
	/// </summary>
	public static List<string> GetCompaniesInCountry (string countryName) {
		List<string> companies = new List<string>();
		for(int i = 0; i < instance.countries[countryName].companies.Length; i++) {
			companies.Add(instance.countries [countryName].companies [i].name);
		}
		companies.Sort();
		return companies;
	}

	public static string GetCountryInternationalCode(string countryName) {
		return instance.countries [countryName].internationalPhoneCode;
	}

	/// <summary>
	/// Returns the number of area-code digits set per country in CallbackLoadPacks: 4 for Argentina
	/// and 0 for every other country.
	/// </summary>
	public static int GetCountryLocalAreaCodeLength(string countryName) {
		return instance.countries [countryName].localAreaPhoneCodeNumberAmount;
	}

	/// <summary>
	/// Returns the shared minimum from localAreaPhoneCodeMinNumberAmount for any country name.
	/// </summary>
	public static int GetCountryLocalAreaCodeMinLength(string countryName) {
		return localAreaPhoneCodeMinNumberAmount;
	}

	/// <summary>
	/// Reads the length bounds from the table in CallbackLoadPacks; for example, a country outside
	/// that table gets 10 and 11.
	/// </summary>
	public static void GetCountryPhoneLength(string countryName, out int minimumPhoneLenght, out int maximumPhoneLenght) {
		minimumPhoneLenght = instance.countries [countryName].minNumberAmount;
		maximumPhoneLenght = instance.countries [countryName].maxNumberAmount;
	}

	/// <summary>
	/// Returns the carrier's id as a string, or string.Empty when no carrier has that name; if
	/// names repeat, the last match wins because the loop does not stop early.
	/// </summary>
	public static string GetPhoneCompanyId(string countryName, string companyName) {
		string id = string.Empty;
		for (int i = 0; i < instance.countries[countryName].companies.Length; i++) {
			if (instance.countries [countryName].companies [i].name == companyName) {
				id = instance.countries [countryName].companies [i].id.ToString();
			}
		}
		return id;
	}

	/// <summary>
	/// The company name "Google" is handled without the catalogue and gets fixed values: id and
	/// code 4, price 60 and currency ARS, with true returned for any country. For a carrier, the
	/// last one with a matching name is chosen and only the first entry of its subscriptionPacks is
	/// used, with the currency taken from the country. Returns false when no carrier matches.
	/// </summary>
	public static bool GetSuscriptionPack (string country, string companyName, out CountryPackData suscriptionPack) {
		// Se obtiene la compañia
		CompanyData targetCompany = null;
		suscriptionPack = new CountryPackData();
		bool foundSuscriptionPack = false;
		if (companyName == "Google") {
			suscriptionPack.id = 4;
			suscriptionPack.code = 4;
			suscriptionPack.name = "Google Suscription";
			suscriptionPack.price = 60f;
			suscriptionPack.currency = "ARS";
			foundSuscriptionPack = true;
		} else {
			for (int i = 0; i < instance.countries[country].companies.Length; i++) {
				if (companyName == instance.countries [country].companies [i].name) {
					targetCompany = instance.countries [country].companies [i];
				}
			}
			if (targetCompany != null) {
				suscriptionPack.id = targetCompany.subscriptionPacks [0].id;
				suscriptionPack.code = targetCompany.subscriptionPacks [0].code;
				suscriptionPack.name = targetCompany.subscriptionPacks [0].name;
				suscriptionPack.coinsAmount = targetCompany.subscriptionPacks [0].credits;
				suscriptionPack.price = targetCompany.subscriptionPacks [0].price;
				suscriptionPack.currency = instance.countries [country].currency;
				foundSuscriptionPack = true;
			}
		}
		return foundSuscriptionPack;
	}

	/// <summary>
	/// For "Google", packs is the shared myStorePackdata list itself, so the loop copies each field
	/// onto itself, and only the quote removal on compraInApp changes anything, in the shared list.
	/// For a carrier, a new list is built from its coin packs, with numbers turned into strings and
	/// the price left without the currency prefix that the store list has. When it returns false,
	/// packs still refers to myStorePackdata.
	/// </summary>
	public static bool GetPacksCoinPacks (string country, string companyName, out List<StorePacksData> packs) {
		// Se obtiene la compañia
		CompanyData targetCompany = null;
		bool foundPacks = false;
		packs = myStorePackdata;
		if (companyName == "Google") {
	
			for (int i = 0; i < packs.Count; i++) {
				packs[i].compraInApp = myStorePackdata[i].compraInApp;
				string cleanCompraInapp = myStorePackdata[i].compraInApp.Replace("\"", string.Empty);
				myStorePackdata[i].compraInApp = cleanCompraInapp;
				packs[i].name = myStorePackdata[i].name;
				packs[i].credits = myStorePackdata[i].credits;
				packs[i].price = myStorePackdata[i].price;
				packs[i].currency = myStorePackdata[i].currency;

			}
			foundPacks = true;
		} else {
			for (int i = 0; i < instance.countries[country].companies.Length; i++) {
				if (companyName == instance.countries [country].companies [i].name) {
					targetCompany = instance.countries [country].companies [i];
				}
			}
			// A carrier that has subscription packs but no coin packs makes this return false.
			if (targetCompany != null && targetCompany.coinsPacks != null) {
				packs = new List<StorePacksData> ();
				for (int i = 0; i < targetCompany.coinsPacks.Length; i++) {
					StorePacksData pack = new StorePacksData ();
					pack.compraInApp = targetCompany.coinsPacks [i].code.ToString ();
					pack.credits = targetCompany.coinsPacks [i].credits.ToString ();
					pack.name = targetCompany.coinsPacks [i].name;
					pack.price = targetCompany.coinsPacks [i].price.ToString ();
					pack.currency = instance.countries [country].currency;
					packs.Add (pack);
				}
				foundPacks = true;
			}
		}
		return foundPacks;
	}

	/// <summary>
	/// "Google" packs are built from the code by integer division: code 3000 gives id 3, name
	/// "Google Coins Pack3", 300 coins and price 30 in ARS, and code 3999 also gives id 3. For a
	/// carrier, the pack whose code matches is copied, with the last match winning; null is
	/// returned when nothing matches.
	/// </summary>
	public static CountryPackData GetPackDataByPackCode (string country, string companyName, int PackCode) {
		// Se obtiene la compañia
		CompanyData targetCompany = null;
		CountryPackData packData = null;
		if (companyName == "Google") {
			packData = new CountryPackData();
			packData.id = PackCode/1000;
			packData.code = PackCode;
			packData.name = "Google Coins Pack" + packData.id;
			packData.coinsAmount = 100 * packData.id;
			packData.price = 10 * packData.id;
			packData.currency = "ARS";

		} else {
			for (int i = 0; i < instance.countries[country].companies.Length; i++) {
				if (companyName == instance.countries [country].companies [i].name) {
					targetCompany = instance.countries [country].companies [i];
				}
			}
			if (targetCompany != null) {
				for (int i = 0; i < targetCompany.coinsPacks.Length; i++) {
					if (targetCompany.coinsPacks [i].code == PackCode) {
						packData = new CountryPackData ();
						packData.id = targetCompany.coinsPacks [i].id;
						packData.code = targetCompany.coinsPacks [i].code;
						packData.name = targetCompany.coinsPacks [i].name;
						packData.coinsAmount = targetCompany.coinsPacks [i].credits;
						packData.price = targetCompany.coinsPacks [i].price;
						packData.currency = instance.countries [country].currency;
					}
				}
			}
		}
		return packData;
	}

	/// <summary>
	/// Reverses the "Google" case of GetPackDataByPackCode: id 3 gives code 3000 by appending "000"
	/// and parsing. int.Parse throws OverflowException once packId exceeds 2147483, since
	/// 2147484000 is past int.MaxValue. Carrier packs are matched on id instead of code but are
	/// otherwise looked up as in GetPackDataByPackCode.
	/// </summary>
	public static CountryPackData GetPackDataByPackId (string country, string companyName, int packId) {
		// Se obtiene la compañia
		CompanyData targetCompany = null;
		CountryPackData packData = null;
		if (companyName == "Google") {
			packData = new CountryPackData();
			packData.id = packId;
			packData.code = int.Parse(packId + "000");
			packData.name = "Google Coins Pack" + packData.id;
			packData.coinsAmount = 100 * packData.id;
			packData.price = 10 * packData.id;
			packData.currency = "ARS";
			
		} else {
			for (int i = 0; i < instance.countries[country].companies.Length; i++) {
				if (companyName == instance.countries [country].companies [i].name) {
					targetCompany = instance.countries [country].companies [i];
				}
			}
			if (targetCompany != null) {
				for (int i = 0; i < targetCompany.coinsPacks.Length; i++) {
					if (targetCompany.coinsPacks [i].id == packId) {
						packData = new CountryPackData ();
						packData.id = targetCompany.coinsPacks [i].id;
						packData.code = targetCompany.coinsPacks [i].code;
						packData.name = targetCompany.coinsPacks [i].name;
						packData.coinsAmount = targetCompany.coinsPacks [i].credits;
						packData.price = targetCompany.coinsPacks [i].price;
						packData.currency = instance.countries [country].currency;
					}
				}
			}
		}
		return packData;
	}

	//_//

	private static bool IsSuscription(string internationalCodeArea, int companyId, int packCode) {
		// Returns true when some country with this international phone code has a carrier whose
		// subscription packs include packCode. Every country sharing the phone code is scanned,
		// and the carrier loop stops at the first carrier with a match.
		bool isSuscriptionPack = false;
		foreach(string country in instance.countries.Keys) {
			if(instance.countries[country].internationalPhoneCode == internationalCodeArea) {
				bool hasSuscriptionPack = false;
				for (int i = 0; i < instance.countries[country].companies.Length && !hasSuscriptionPack; i++) {
					if(instance.countries[country].companies[i].subscriptionPacks != null) {
						for(int j = 0; j < instance.countries[country].companies[i].subscriptionPacks.Length; j++) {
							if(instance.countries[country].companies[i].subscriptionPacks[j].code == packCode) {
								isSuscriptionPack = true;
								hasSuscriptionPack = true;
							}
						}
					}
				}
			}
		}
		return isSuscriptionPack;
	}

	/// <summary>
	/// Posts the PIN request; CallbackSendPin sets response and ready.
	/// </summary>
	private static void sendPin(WWWForm form) {
		Request.SetHeader ("Content-Type", "application/x-www-form-urlencoded");
		Request.DoOnServer ("api/v1/pagos/sendPin", true, form, CallbackSendPin);
	}
	/// <summary>
	/// The body is parsed before the error check because error replies carry their code in
	/// exception.errorCode. Success yields the status field, while an HTTP 412 or any other error
	/// yields the error code; only the latter is logged as an error.
	/// </summary>
	private static void CallbackSendPin(WWW www) {
		SimpleJSON.JSONNode data = SimpleJSON.JSONNode.Parse (www.text);

		if (string.IsNullOrEmpty (www.error)) {
			response = (string)data ["status"];
		}else if (www.error.Contains ("412")) {
			response = data ["exception"]["errorCode"].Value;
		}else {
			response = data ["exception"]["errorCode"].Value;
			Debug.LogError(www.error + "Text: " + www.text+"");
		}

		ready = true;
	}
	/// <summary>
	/// Posts the carrier purchase with its PIN; CallbackBuyCreditsTCB sets response and ready.
	/// </summary>
	private static void BuyCreditsTCB(WWWForm form) {
		Request.SetHeader ("Content-Type", "application/x-www-form-urlencoded");
		Request.DoOnServer ("api/v1/pagos/buyCreditsTCB", true, form, CallbackBuyCreditsTCB);
	}
	private static void CallbackBuyCreditsTCB(WWW www) {
		if (string.IsNullOrEmpty (www.error)) {
			GoogleAnalyticsV4.instance.LogEvent("discharge","ok","0",0);
			SimpleJSON.JSONNode data = SimpleJSON.JSONNode.Parse (www.text);
			response = (string)data ["status"];
			GoogleAnalyticsV4.instance.LogEvent("Flujo  Compra de creditos / Suscripcion", "Creditos_Compra_Pack1_CB_OK", string.Empty, 0);
			GoogleAnalyticsV4.instance.LogEvent("Flujo  Compra de creditos / Suscripcion", "Creditos_Compra_Pack2_CB_OK", string.Empty, 0);
			GoogleAnalyticsV4.instance.LogEvent("Flujo  Compra de creditos / Suscripcion", "Creditos_Compra_Pack3_CB_OK", string.Empty, 0);
		} else {
			GoogleAnalyticsV4.instance.LogEvent("Flujo  Compra de creditos / Suscripcion", "Creditos_Compra_Pack1_CB_Error", string.Empty, 0);
			GoogleAnalyticsV4.instance.LogEvent("Flujo  Compra de creditos / Suscripcion", "Creditos_Compra_Pack2_CB_Error", string.Empty, 0);
			GoogleAnalyticsV4.instance.LogEvent("Flujo  Compra de creditos / Suscripcion", "Creditos_Compra_Pack3_CB_Error", string.Empty, 0);
			GoogleAnalyticsV4.instance.LogEvent("discharge","error","0",0);
			if (www.error.Contains ("412")) {
				SimpleJSON.JSONNode data = SimpleJSON.JSONNode.Parse (www.text);
				response = data ["exception"]["errorCode"].Value;
			} else if (www.error.Contains ("400")) {
				SimpleJSON.JSONNode data = SimpleJSON.JSONNode.Parse (www.text);
				Debug.Log (data ["exception"]["errorCode"].Value);
				response = data ["exception"]["errorCode"].Value;
			} else {
				response = www.error;
				Debug.LogError (www.error);
			}
		}

		ready = true;
	}
	/// <summary>
	/// Posts the carrier subscription with its PIN; CallbackSuscribeTCB sets response and ready.
	/// </summary>
	private static void SuscribeTCB(WWWForm form) {
		Request.SetHeader ("Content-Type", "application/x-www-form-urlencoded");
		Request.DoOnServer ("api/v1/pagos/subscribeTCB", true, form, CallbackSuscribeTCB);
	}
	/// <summary>
	/// Reads "result" rather than "status" on success, so ConfirmSentPinForSuscription calls
	/// callbackOk only when that field holds OK. Error handling follows CallbackBuyCreditsTCB,
	/// except that a 400 logs the exception message instead of the code.
	/// </summary>
	private static void CallbackSuscribeTCB(WWW www) {
		if (string.IsNullOrEmpty (www.error)) {
			SimpleJSON.JSONNode data = SimpleJSON.JSONNode.Parse (www.text);
			response = (string)data ["result"];
			GoogleAnalyticsV4.instance.LogEvent("application","subscription","ok",0);
			GoogleAnalyticsV4.instance.LogEvent("Flujo  Compra de creditos / Suscripcion", "Susc_Men_CB_OK", string.Empty, 0);
		} else {
			GoogleAnalyticsV4.instance.LogEvent("application","subscription","err",0);
			GoogleAnalyticsV4.instance.LogEvent("Flujo  Compra de creditos / Suscripcion", "Susc_Men_CB_Error", string.Empty, 0);
			if (www.error.Contains ("412")) {
				SimpleJSON.JSONNode data = SimpleJSON.JSONNode.Parse (www.text);
				response = data ["exception"]["errorCode"].Value;
			} else if (www.error.Contains ("400")) {
				SimpleJSON.JSONNode data = SimpleJSON.JSONNode.Parse (www.text);
				Debug.Log (data ["exception"]["message"].Value);
				response = data ["exception"]["errorCode"].Value;
			} else {
				response = www.error;
				Debug.LogError (www.error);
			}
		}
		ready = true;
	}
	/// <summary>
	/// Posts the subscription purchase token; only CallbackInformSuscribedByStore sets readyIAP on
	/// this path.
	/// </summary>
	private static void InformSuscribedByStore(WWWForm form) {
		Request.SetHeader ("Content-Type", "application/x-www-form-urlencoded");
		Request.DoOnServer ("api/v1/pagos/suscribtionInAppAndroid", true, form, CallbackInformSuscribedByStore);
	}
	/// <summary>
	/// Posts the coin pack token and product id; CallbackInformPurchasedByStore sets readyIAP.
	/// </summary>
	private static void InformPurchasedByStore(WWWForm form) {
		Request.SetHeader ("Content-Type", "application/x-www-form-urlencoded");
		Request.DoOnServer ("api/v1/pagos/purchaseInAppAndroid", true, form, CallbackInformPurchasedByStore);
	}

	/// <summary>
	/// Success is judged only by the absence of an HTTP error. On an error, response keeps the
	/// empty value PurchaseCoinPackByIStore gave it, so that flow's error callback receives an
	/// empty string.
	/// </summary>
	private static void CallbackInformPurchasedByStore(WWW www) {
		if (string.IsNullOrEmpty (www.error)) {
			SimpleJSON.JSONNode data = SimpleJSON.JSONNode.Parse (www.text);
			response = "PurchaseDone";
		} else {
			Debug.Log("Error en CallbackInformPurchasedByStore: " + www.error);
		}
		Debug.Log (www.text);
		Debug.Log (response);
		readyIAP = true;
	}

	/// <summary>
	/// An HTTP 412 or 400 whose text contains the already-subscribed code still counts as
	/// PurchaseDone, so a subscription the server already holds ends the store flow successfully.
	/// Other 412 and 400 replies give the server's error code, and any other failure gives
	/// PurchaseFailed.
	/// </summary>
	private static void CallbackInformSuscribedByStore(WWW www) {
		if (string.IsNullOrEmpty (www.error)) {
			SimpleJSON.JSONNode data = SimpleJSON.JSONNode.Parse (www.text);
			response = "PurchaseDone";
		} else if (www.error.Contains ("412")) {
			if (www.text.Contains ("inaapUserAndroidAlredySuscripted") || www.error.Contains ("inaapUserAndroidAlredySuscripted")) {
				response = "PurchaseDone";
				Debug.Log ("PurchaseDone 412");
			}else{
				SimpleJSON.JSONNode data = SimpleJSON.JSONNode.Parse (www.text);
				response = data ["exception"]["errorCode"].Value;
			}
		} else if (www.error.Contains ("400")) {
			if (www.text.Contains ("inaapUserAndroidAlredySuscripted") || www.error.Contains ("inaapUserAndroidAlredySuscripted")) {
				response = "PurchaseDone";
				Debug.Log ("PurchaseDone 400");
			}else{
				SimpleJSON.JSONNode data = SimpleJSON.JSONNode.Parse (www.text);
				Debug.Log (data ["exception"]["message"].Value);
				response = data ["exception"]["errorCode"].Value;
			}
		}else {
			response = "PurchaseFailed";
			Debug.LogError (www.error);
		}

		Debug.Log (www.text);
		Debug.Log (response);
		readyIAP = true;
	}
	/// <summary>
	/// Posts the subscription check; CallbackValidateAlreadySubscribedUser sets response and ready.
	/// </summary>
	private static void ValidateAlreadySubscribedUser(WWWForm form) {
		Request.SetHeader ("Content-Type", "application/x-www-form-urlencoded");
		Request.DoOnServer ("api/v1/pagos/validateAlreadySubscribedUser", true, form, CallbackValidateAlreadySubscribedUser);
	}
	/// <summary>
	/// Maps the reply the same way as CallbackSendPin, plus a separate 400 branch that logs the
	/// server's message before taking the error code.
	/// </summary>
	private static void CallbackValidateAlreadySubscribedUser(WWW www) {
		SimpleJSON.JSONNode data = SimpleJSON.JSONNode.Parse (www.text);

		if (string.IsNullOrEmpty (www.error)) {
			response = (string)data ["status"];
		}else if (www.error.Contains("412")) {
			response = data ["exception"]["errorCode"].Value;
		}else if (www.error.Contains("400")) {
			Debug.Log (data["exception"]["message"].Value);
			response = data ["exception"]["errorCode"].Value;
		}else {
			response = data ["exception"]["errorCode"].Value;
			Debug.LogError (www.error);
		}	
		ready = true;
	}

	//--//
	void LoadPacks() {
		// Requests the carrier catalogue and the store pack list. Content-Type is set separately
		// before each request: empty for the first, JSON for the second. Only the first request's
		// callback sets ready.
		Request.SetHeader ("Content-Type", "");
		Request.DoOnServer ("api/v1/commons/packs", true, CallbackLoadPacks);
		Request.SetHeader ("Content-Type", "application/json");
		Request.DoOnServer("api/v1/packs/listPackForPurchasesAndroid", true, CallbackForStoresPacks);
	}

	/// <summary>
	/// Builds myStorePackdata from a JSON array. SimpleJSON's ToString keeps the quotes around
	/// string values, so a currency ARS is read with its quotes and the Replace calls strip them.
	/// The price instead has its quotes turned into spaces before the currency is put in front: a
	/// string price 60 becomes " 60 " and then "ARS  60 ". A reply with an error adds nothing and
	/// sets no flag.
	/// </summary>
	void CallbackForStoresPacks(WWW www) {
		if (string.IsNullOrEmpty (www.error)) {
			SimpleJSON.JSONNode data = SimpleJSON.JSONNode.Parse (www.text);
			for (int i = 0; i < data.Count; i++) {
				StorePacksData myPackData = new StorePacksData ();
				myPackData.compraInApp = data [i] ["compraInApp"].ToString ();
				myPackData.credits = data [i] ["credits"].ToString ();
				myPackData.name = (string)data [i] ["name"];
				myPackData.price = data [i] ["price"].ToString ();
				myPackData.currency = data [i] ["currency"].ToString ();
				myPackData.credits = myPackData.credits.Replace ("\"", string.Empty);
				myPackData.currency = myPackData.currency.Replace ("\"", string.Empty);
				myPackData.price = myPackData.price.Replace ('"', ' ');
				myPackData.price = myPackData.currency + " " + myPackData.price;
				myPackData.compraInApp.Replace ('"', ' ');
				myStorePackdata.Add (myPackData);
			}
		}
	}

	/// <summary>
	/// Turns the server pack list into the country → carrier → pack tree, keeping only enabled
	/// packs with the payment value checked below. A pack may list several carriers, and the same
	/// PacksData object is attached to each of them; its subscription field decides whether it goes
	/// into coinsPacks or subscriptionPacks. ready is set even when the request fails, so
	/// InitialLoad does not wait forever.
	/// </summary>
	void CallbackLoadPacks(WWW www) {
		if (string.IsNullOrEmpty (www.error)) {
			SimpleJSON.JSONNode data = SimpleJSON.JSONNode.Parse (www.text);

			PacksData pack;
			CompanyData company;
			CountryData country;
			int packsLenght = data ["packs"].Count;
			for(int i = 0; i < packsLenght; i++) {
				if(data["packs"][i]["enabled"].AsInt == 1 && data["packs"][i]["payment"].Value == "celular") {
					pack = new PacksData();
					pack.id = data ["packs"] [i] ["id"].AsInt;
					pack.code = data ["packs"] [i] ["code"].AsInt;
					pack.name = data ["packs"] [i] ["name"].Value;
					pack.description = data ["packs"] [i] ["description"].Value;
					pack.price = data ["packs"] [i] ["price"].AsFloat;
					pack.credits = data ["packs"] [i] ["credits"].AsInt;
					pack.payment = data ["packs"] [i] ["payment"].Value;

					int carriersLenght = data["packs"][i]["carriers"].Count;
					for(int j = 0; j < carriersLenght; j++) {
						// For a known country, the carrier is found by server id and the pack is
						// added to the array of the matching kind.
						if(instance.countries.TryGetValue(data["packs"][i]["carriers"][j]["country"]["name"].Value, out country)) {
							bool targetCompanyFound = false;
							for(int k = 0; k < country.companies.Length && !targetCompanyFound; k++) {
								if(country.companies[k].id == data["packs"][i]["carriers"][j]["id"].AsInt) {
									if(data["packs"][i]["subscription"].AsInt == 0) {
										if(country.companies[k].coinsPacks == null) {
											country.companies[k].coinsPacks = new PacksData[1];
											country.companies[k].coinsPacks[0] = pack;
										}else{
											// Arrays grow by one element per pack: the old entries
											// are copied into a new array one longer, and the pack
											// goes in the last slot.
											PacksData[] tempCompanyPacks = new PacksData[country.companies[k].coinsPacks.Length + 1];
											for(int y = 0; y < country.companies[k].coinsPacks.Length; y++) {
												tempCompanyPacks[y] = country.companies[k].coinsPacks[y];
											}
											tempCompanyPacks[country.companies[k].coinsPacks.Length] = pack;
											country.companies[k].coinsPacks = tempCompanyPacks;
										}
									}else{
										if(country.companies[k].subscriptionPacks == null) {
											country.companies[k].subscriptionPacks = new PacksData[1];
											country.companies[k].subscriptionPacks[0] = pack;
										}else{
											PacksData[] tempCompanyPacks = new PacksData[country.companies[k].subscriptionPacks.Length + 1];
											for(int y = 0; y < country.companies[k].subscriptionPacks.Length; y++) {
												tempCompanyPacks[y] = country.companies[k].subscriptionPacks[y];
											}
											tempCompanyPacks[country.companies[k].subscriptionPacks.Length] = pack;
											country.companies[k].subscriptionPacks = tempCompanyPacks;
										}
									}
									targetCompanyFound = true;
								}
							}
							// A carrier seen for the first time in a known country gets its own
							// CompanyData holding just this pack, and is appended to the country's
							// carrier array by the same copy-and-grow step.
							if(!targetCompanyFound) {
								company = new CompanyData();
								company.id = data["packs"][i]["carriers"][j]["id"].AsInt;
								company.name = data["packs"][i]["carriers"][j]["name"].Value;
								company.tcbCode = data["packs"][i]["carriers"][j]["tcb_code"].AsInt;
								if(data["packs"][i]["subscription"].AsInt == 0) {
									company.coinsPacks = new PacksData[1];
									company.coinsPacks[0] = pack;
								}else{
									company.subscriptionPacks = new PacksData[1];
									company.subscriptionPacks[0] = pack;
								}

								// Se agrega la compañia al pais
								CompanyData[] tempCompanies = new CompanyData[country.companies.Length + 1];
								for(int y = 0; y < country.companies.Length; y++) {
									tempCompanies[y] = country.companies[y];
								}
								tempCompanies[country.companies.Length] = company;
								country.companies = tempCompanies;
							}
						} else {
							// For a new country, phone-number lengths come from the country name,
							// not from the server. Argentina expects a 4-digit area code and a 6
							// to 8 digit number; any name not listed, Brasil included, gets no
							// area code and 10 to 11 digits.
							country = new CountryData();
							country.id = data["packs"][i]["carriers"][j]["country"]["id"].AsInt;
							country.name = data["packs"][i]["carriers"][j]["country"]["name"].Value;
							country.currency = data["packs"][i]["carriers"][j]["country"]["moneda"].Value;
							country.internationalPhoneCode = data["packs"][i]["carriers"][j]["country"]["phone_code"].Value;
							switch(country.name) {
							case "Argentina":
								country.localAreaPhoneCodeNumberAmount = 4;
								country.minNumberAmount = 6;
								country.maxNumberAmount = 8;
								break;
							case "Guatemala":
							case "El Salvador":
							case "Nicaragua":
							case "Costa Rica":
							case "Panama":
							case "Uruguay":
								country.localAreaPhoneCodeNumberAmount = 0;
								country.minNumberAmount = 8;
								country.maxNumberAmount = 8;
								break;
							case "Peru":
							case "Chile":
							case "Ecuador":
								country.localAreaPhoneCodeNumberAmount = 0;
								country.minNumberAmount = 9;
								country.maxNumberAmount = 9;
								break;
							case "Colombia":
							case "Venezuela":
							case "Mexico":
								country.localAreaPhoneCodeNumberAmount = 0;
								country.minNumberAmount = 10;
								country.maxNumberAmount = 10;
								break;
							case "Brasil":
							default:
								country.localAreaPhoneCodeNumberAmount = 0;
								country.minNumberAmount = 10;
								country.maxNumberAmount = 11;
								break;
							}
							country.companies = new CompanyData[1];
							country.companies [0] = new CompanyData ();
							country.companies [0].id = data ["packs"] [i] ["carriers"] [j] ["id"].AsInt;
							country.companies [0].name = data ["packs"] [i] ["carriers"] [j] ["name"].Value;
							country.companies [0].tcbCode = data ["packs"] [i] ["carriers"] [j] ["tcb_code"].AsInt;
							if (data ["packs"] [i] ["subscription"].AsInt == 0) {
								country.companies [0].coinsPacks = new PacksData[1] {
									pack
								};
							} else {
								country.companies [0].subscriptionPacks = new PacksData[1] {
									pack
								};
							}
							// Add throws on a duplicate key, but this branch runs only after
							// TryGetValue failed for the same name.
							instance.countries.Add (country.name, country);
						}
					}
				}
			}
		} else {
			Debug.LogError(www.error);
		}

		ready = true;
	}

	//--//

	private class CountryData {
		/// <summary>
		/// Catalogue node for one country, stored in countries under its name.
		/// </summary>
		public int id;
		public string name;
		public string internationalPhoneCode;
		/// <summary>
		/// These digit counts are returned by GetCountryLocalAreaCodeLength and
		/// GetCountryPhoneLength.
		/// </summary>
		public int localAreaPhoneCodeNumberAmount;
		public int minNumberAmount;
		public int maxNumberAmount;
		public string currency;
		/// <summary>
		/// Once CallbackLoadPacks creates the country, this array holds at least one carrier.
		/// </summary>
		public CompanyData[] companies;
	}

	/// <summary>
	/// Carrier within a country, identified by the server id that CallbackLoadPacks matches on.
	/// </summary>
	private class CompanyData {
		public int id;
		public string name;
		public int tcbCode;
		/// <summary>
		/// Each array stays null until a pack of that kind is added, and it is never created empty;
		/// GetCountriesWithSuscriptions, IsSuscription and GetPacksCoinPacks test for null.
		/// </summary>
		public PacksData[] coinsPacks;
		public PacksData[] subscriptionPacks;
	}

	/// <summary>
	/// One pack as received from the server; a single instance may be shared by several carriers,
	/// so a change to it shows in all of them.
	/// </summary>
	private class PacksData {
		public int id;
		public int code;
		public string name; 
		public string description;
		public float price;
		/// <summary>
		/// Filled from an integer field, then copied into coinsAmount or into strings by the lookup
		/// methods.
		/// </summary>
		public float credits;
		public string payment;
	}
}
