/*
 * Collects the data for a phone subscription check: country, phone company, area code and number,
 * stored in a fresh data object each time the form is enabled. Choosing a country rebuilds the
 * input fields and the company list, and each UI callback copies its field into the data object.
 * Confirm hands that object to the purchase manager's coroutine. Each of its four outcome
 * callbacks hides the waiting panel and shows a pop-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuscriptionValidationFormController : MonoBehaviour {

	public Text title;
	
	public Dropdown countryDropdown;
	public Dropdown phoneCompanyDropdown;

	public Text instructionText;
	public Text internationalAreaCodeText;
	public InputField areaCodeInputField;
	public InputField phoneNumberInputField;
	public InputField phoneNumberInputFieldNoAreaCode;
	public SignController buttonConfirm;


	public GameObject WaitForAMoment;
	public PopUpController popUp;

	private PhoneSuscriptionValidationData phoneDataToBeChecked;

	/// <summary>
	/// SetCountry is called directly so the fields and company list follow the first country as
	/// soon as the form opens.
	/// </summary>
	private void CountrySelectorSetup(){
		countryDropdown.ClearOptions ();
		countryDropdown.AddOptions (PurchaseManager.GetCountriesWithSuscriptions ());
		countryDropdown.value = 0;
		SetCountry ();

	}

	private void PhoneCompanySelectorSetup(){
		phoneCompanyDropdown.ClearOptions ();
		// Companies are looked up by the country's caption text, so the country has to be set
		// first.
		phoneCompanyDropdown.AddOptions (PurchaseManager.GetCompaniesInCountry (countryDropdown.captionText.text));
		phoneCompanyDropdown.value = 0;
		SetPhoneCompany ();

	}

	public void SetCountry(){
		internationalAreaCodeText.text = PurchaseManager.GetCountryInternationalCode (countryDropdown.captionText.text);
		phoneDataToBeChecked.countryId = PurchaseManager.GetCountryId (countryDropdown.captionText.text).ToString ();

		int localAreaCodeLength = PurchaseManager.GetCountryLocalAreaCodeLength (countryDropdown.captionText.text);
        int minPhoneLenght;
        int maxPhoneLenght;

		PurchaseManager.GetCountryPhoneLength(countryDropdown.captionText.text, out minPhoneLenght, out maxPhoneLenght);

		// A country with no local area code gets the single number field. Otherwise the area code
		// field is limited to that code's length, e.g. a length of 2 allows two characters. Either
		// number field is capped at the country's maximum phone length.
		if(localAreaCodeLength == 0){
			areaCodeInputField.gameObject.SetActive (false);
			phoneNumberInputField.gameObject.SetActive (false);
			phoneNumberInputFieldNoAreaCode.gameObject.SetActive (true);
			phoneNumberInputFieldNoAreaCode.characterLimit = maxPhoneLenght;
		}else{
			phoneNumberInputFieldNoAreaCode.gameObject.SetActive (false);
		    areaCodeInputField.gameObject.SetActive (true);
			areaCodeInputField.characterLimit = localAreaCodeLength;
			phoneNumberInputField.gameObject.SetActive (true);
			phoneNumberInputField.characterLimit = maxPhoneLenght;
		}
		// Changing country clears every typed value, in the fields and in the data object, so
		// numbers typed for the old country are not sent with the new one.
		areaCodeInputField.text = string.Empty;
		phoneDataToBeChecked.codeArea = string.Empty;
		phoneNumberInputField.text = string.Empty;
		phoneNumberInputFieldNoAreaCode.text = string.Empty;
		phoneDataToBeChecked.phoneNumber = string.Empty;

		// Rebuilding the companies last also stores the first company's id.
		PhoneCompanySelectorSetup ();
	}

	public void SetPhoneCompany(){
		phoneDataToBeChecked.phoneCompanyId = PurchaseManager.GetPhoneCompanyId (countryDropdown.captionText.text, phoneCompanyDropdown.captionText.text);
	}

	public void SetAreaCode(){
		phoneDataToBeChecked.codeArea = areaCodeInputField.text;
	}

	public void SetPhoneNumber(){
		// Reads whichever number field the current country layout shows.
		if(phoneNumberInputField.gameObject.activeSelf){
			phoneDataToBeChecked.phoneNumber = phoneNumberInputField.text;
		}else{
			phoneDataToBeChecked.phoneNumber = phoneNumberInputFieldNoAreaCode.text;
		}
	}

	public void Confirm(){
		// The waiting panel is shown after the coroutine starts, and each outcome callback hides
		// it again.
		StartCoroutine (PurchaseManager.ConfirmPhoneSuscribed (phoneDataToBeChecked, ConfirmationOk, ConfirmationErrorTimeOut, ConfirmationErrorPhoneUsed ,ConfirmationError));
		WaitForAMoment.SetActive (true);
	}

	public void ConfirmationOk() {
		WaitForAMoment.SetActive (false);
		// Marks the user premium before the pop-up appears; its button then opens the premium
		// shop.
		BuyBarController.Instance.UpdatePremium (true);
		if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
			popUp.Show("A verificação foi bem sucedida.\n¡estes subscrito!", "Perto", BuyBarController.Instance.OpenPremiumShop, true);	
		}else{
			popUp.Show("La verificacion fue exitosa.\n¡Estas Suscrita!", "Cerrar", BuyBarController.Instance.OpenPremiumShop, true);
		}
	}
	
	public void ConfirmationErrorTimeOut() {
		WaitForAMoment.SetActive (false);
		if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
			popUp.Show("Tempos de espera. Sua conexão é lenta", "Ok", BuyBarController.Instance.CloseShopHeader, true);
		}else{
			popUp.Show("Tiempo de espera agotado. Tu conexión es muy lenta", "Ok", BuyBarController.Instance.CloseShopHeader, true);
		}
	}

	public void ConfirmationErrorPhoneUsed() {
		WaitForAMoment.SetActive (false);
		if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
			popUp.Show("Que o telefone já tenha sido introduzido", "tente outro", null, true);
		}else{
			popUp.Show("Ese telefono ya fue ingresado", "probar otro", null, true);			
		}
	}

	public void ConfirmationError() {
		WaitForAMoment.SetActive (false);
		if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
			popUp.Show("Os dados inseridos está incorreta", "Ok", null, true);
		}else{
			popUp.Show("Los datos ingresados son incorrectos", "Ok", null, true);
		}
	}

	void Awake () {

		// Labels are set once in Awake, using the language chosen at that time.
		if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
			title.text = "Estamos validando se estes\nsubscrito\n\nInsira suas informações";
			instructionText.text = "Digite o código de área e telefone";
			phoneCompanyDropdown.gameObject.GetComponent<SignController>().SetText("Operador");
			countryDropdown.gameObject.GetComponent<SignController> ().SetText ("País");
			buttonConfirm.SetText("Seguinte");
		}else{
			title.text = "Estamos validando si estas\nSuscripto\n\nIngresa tus datos";
			instructionText.text = "Ingresa código de área y teléfono";
			phoneCompanyDropdown.gameObject.GetComponent<SignController>().SetText("Operador");
			countryDropdown.gameObject.GetComponent<SignController> ().SetText ("País");
			buttonConfirm.SetText("Siguiente");
		}
	}

	void OnEnable(){
		// A new data object on each enable discards the values from an earlier visit.
		phoneDataToBeChecked = new PhoneSuscriptionValidationData ();
		CountrySelectorSetup ();
	}
}
