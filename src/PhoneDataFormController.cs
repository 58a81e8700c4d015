/*
 * Runs the phone-payment form. When the form is enabled, it fills the country dropdown with either
 * subscription or coin-pack countries and reselects the saved country. SetCountry then loads that
 * country's international code and length limits, shows either an area-code field plus a number
 * field or a single number field, clears the inputs and rebuilds the company dropdown. Each input
 * callback copies its text into the parent BuyController's form data and rechecks a length flag.
 * Both flags must be true before confirm is enabled. Confirm either completes a subscription
 * purchase for the chosen country and company, or moves on to the pack menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhoneDataFormController : MonoBehaviour
{
    public Text title;
    public Dropdown countryDropdown;
    public Dropdown phoneCompanyDropdown;
    public Text instructionText;
    public Text internationalAreaCodeText;
    public InputField areaCodeInputField;
    public InputField phoneNumberInputField;
    public InputField phoneNumberInputFieldNoAreaCode;
    public SignController buttonConfirm;
    public SignController buttonSuscribe;

    /// <summary>
    /// Found among the parents in Awake. Every other method reads or writes its purchaseData and
    /// purchaseFormData, so Awake must run before OnEnable.
    /// </summary>
    private BuyController buyController;
    /// <summary>
    /// Confirm is interactable only while both flags are true. SetCountry sets both back to false.
    /// </summary>
    private bool isCodeValid = false;
    private bool isPhoneValid = false;
    /// <summary>
    /// Inclusive area-code length bounds, reloaded for each country by SetCountry.
    /// </summary>
    private int cantMinCodeArea = 2;
    private int cantMaxCodeArea = 0;
    /// <summary>
    /// Inclusive phone-number length bounds, also reloaded by SetCountry.
    /// </summary>
    private int minPhoneNumber = 0;
    private int maxPhoneNumber = 0;

    /// <summary>
    /// The list depends on the subscription flag. The selection is then applied through SetCountry,
    /// which in turn fills the company list.
    /// </summary>
    private void CountrySelectorSetup()
    {
        if (buyController.purchaseData.suscription)
        {
            countryDropdown.ClearOptions();
            countryDropdown.AddOptions(PurchaseManager.GetCountriesWithSuscriptions());
        }
        else
        {
            countryDropdown.ClearOptions();
            countryDropdown.AddOptions(PurchaseManager.GetCountriesWithCoinPacks());
        }

        if (buyController.purchaseData.country != null)
        {
            // If the saved name is in the list, its index is used. If it is not, the dropdown
            // keeps whatever value it already had.
            for( int i = 0; i < countryDropdown.options.Count; i ++ )
            {
                if( countryDropdown.options[i].text == buyController.purchaseData.country )
                {
                    countryDropdown.value = i;
                }
            }
        }
        else
        {
            countryDropdown.value = 0;
        }
        SetCountry();
    }

    /// <summary>
    /// Companies are looked up by the country caption, so this has to run after the country is
    /// settled. That is why SetCountry calls it as its last step.
    /// </summary>
    private void PhoneCompanySelectorSetup()
    {
        phoneCompanyDropdown.ClearOptions();
        phoneCompanyDropdown.AddOptions( PurchaseManager.GetCompaniesInCountry( countryDropdown.captionText.text )  );

        if (buyController.purchaseData.company != null)
        {
            for (int i = 0; i < phoneCompanyDropdown.options.Count; i++)
            {
                if (phoneCompanyDropdown.options[i].text == buyController.purchaseData.company)
                {
                    phoneCompanyDropdown.value = i;
                }
            }
        }
        else
        {
            phoneCompanyDropdown.value = 0;
        }
        SetPhoneCompany();
    }

    /// <summary>
    /// Stores the country and its international code, then loads the length limits. A local
    /// area-code length of 0 means the country takes a single number field.
    /// </summary>
    public void SetCountry()
    {
        buyController.purchaseData.country = countryDropdown.captionText.text;
        buyController.purchaseFormData.internationalCodeArea = PurchaseManager.GetCountryInternationalCode( countryDropdown.captionText.text);
        internationalAreaCodeText.text = buyController.purchaseFormData.internationalCodeArea;
        int localCodeAreaLength = PurchaseManager.GetCountryLocalAreaCodeLength(countryDropdown.captionText.text);

        cantMaxCodeArea = PurchaseManager.GetCountryLocalAreaCodeLength(countryDropdown.captionText.text);
        cantMinCodeArea = PurchaseManager.GetCountryLocalAreaCodeMinLength(countryDropdown.captionText.text);

        int minPhoneLength, maxPhoneLength;
        PurchaseManager.GetCountryPhoneLength(countryDropdown.captionText.text, out minPhoneLength, out maxPhoneLength);

        minPhoneNumber = minPhoneLength;
        maxPhoneNumber = maxPhoneLength;

        if (localCodeAreaLength == 0)
        {
            // No area code in this case. SetPhoneNumber reads the single field instead and marks
            // the code check as passed.
            areaCodeInputField.gameObject.SetActive(false);
            phoneNumberInputField.gameObject.SetActive(false);
            phoneNumberInputFieldNoAreaCode.gameObject.SetActive(true);
            phoneNumberInputFieldNoAreaCode.characterLimit = maxPhoneLength;
        }
        else
        {
            //IS NOT THE MOST ELEGANT SOLUTION BUT USED TO GET AROUND A BUG WITH PLACEHOLDERS
            Text[] inputFieldTexts = areaCodeInputField.GetComponentsInChildren<Text>();
            Text placeholderText = null;
            for (int index = 0; index < inputFieldTexts.Length; index++)
            {
                if (inputFieldTexts[index].name.CompareTo("Placeholder") == 0)
                {
                    placeholderText = inputFieldTexts[index];
                    break;
                }
            }
            if (placeholderText != null)
            {
                placeholderText.resizeTextForBestFit = true;
                placeholderText.alignByGeometry = true;
                placeholderText.fontSize = 100;
                placeholderText.resizeTextMaxSize = 100;
                placeholderText.text = string.Empty;

                // The placeholder shows one dash per allowed digit. For example, a length of 3
                // gives "---".
                for (int index = 0; index < localCodeAreaLength; index++)
                {
                    placeholderText.text += "-";
                }

                // Only the width is forced to 160. The field's current height is kept.
                Rect areaCodeRect = areaCodeInputField.GetComponent<RectTransform>().rect;
                areaCodeRect.width = 160;
                areaCodeInputField.GetComponent<RectTransform>().sizeDelta = new Vector2(areaCodeRect.width, areaCodeRect.height);
                placeholderText.GetComponent<RectTransform>().offsetMin = new Vector2(10, 0);
                placeholderText.GetComponent<RectTransform>().offsetMax = new Vector2(-10, -20);
            }
            phoneNumberInputFieldNoAreaCode.gameObject.SetActive(false);
            areaCodeInputField.gameObject.SetActive(true);
            // The character limit equals cantMaxCodeArea, so typing can never go over the upper
            // bound.
            areaCodeInputField.characterLimit = localCodeAreaLength;
            phoneNumberInputField.gameObject.SetActive(true);
            phoneNumberInputField.characterLimit = maxPhoneLength;
        }

        // Clearing the fields and their checks on every country change keeps a number typed for
        // one country from being checked against another country's lengths.
        areaCodeInputField.text = string.Empty;
        buyController.purchaseFormData.codeArea = string.Empty;
        phoneNumberInputField.text = string.Empty;
        phoneNumberInputFieldNoAreaCode.text = string.Empty;
        buyController.purchaseFormData.phoneNumber = string.Empty;
        isCodeValid = false;
        isPhoneValid = false;
        buttonConfirm.GetComponent<Button>().interactable = IsPhoneAndCodeNumberLengthValid();

        PhoneCompanySelectorSetup();
    }

    /// <summary>
    /// The company id needs both the country caption and the company caption.
    /// </summary>
    public void SetPhoneCompany()
    {
        buyController.purchaseFormData.phoneCompanyId = PurchaseManager.GetPhoneCompanyId(countryDropdown.captionText.text, phoneCompanyDropdown.captionText.text);
        buyController.purchaseData.company = phoneCompanyDropdown.captionText.text;
    }

    /// <summary>
    /// Example with min 2 and max 3: "11" and "113" are valid, while "1" is not.
    /// </summary>
    public void SetAreaCode()
    {
        buyController.purchaseFormData.codeArea = areaCodeInputField.text;

        isCodeValid = buyController.purchaseFormData.codeArea.Length >= cantMinCodeArea
                      && buyController.purchaseFormData.codeArea.Length <= cantMaxCodeArea;

        buttonConfirm.GetComponent<Button>().interactable = IsPhoneAndCodeNumberLengthValid();
    }

    public void SetPhoneNumber()
    {
        // Whichever number field is active decides the source. Only the two-field layout needs a
        // real area-code check.
        if (phoneNumberInputField.gameObject.activeSelf)
        {
            buyController.purchaseFormData.phoneNumber = phoneNumberInputField.text;
        }
        else
        {
            buyController.purchaseFormData.phoneNumber = phoneNumberInputFieldNoAreaCode.text;
            isCodeValid = true;
        }

        // Example with min 8 and max 10: a 9-digit number is valid, and 7 or 11 digits are not.
        isPhoneValid = buyController.purchaseFormData.phoneNumber.Length >= minPhoneNumber
                       && buyController.purchaseFormData.phoneNumber.Length <= maxPhoneNumber;

        buttonConfirm.GetComponent<Button>().interactable = IsPhoneAndCodeNumberLengthValid();
    }

    /// <summary>
    /// For a subscription, the purchase goes ahead only if a pack exists for the saved country and
    /// company. Otherwise nothing happens. The pack's integer code is stored as a string.
    /// </summary>
    public void Confirm()
    {
        if (buyController.purchaseData.suscription)
        {
            CountryPackData countryPackData;
            if (PurchaseManager.GetSuscriptionPack(buyController.purchaseData.country, buyController.purchaseData.company, out countryPackData))
            {
                buyController.purchaseFormData.packCode = countryPackData.code.ToString();
                buyController.purchaseData.currencySign = countryPackData.currency;
                buyController.purchaseData.coinsAmount = 3.0f;
                buyController.purchaseData.coinsPrice = countryPackData.price;
                buyController.purchaseData.coinsAmount = 0;
                buyController.purchaseData.packname = countryPackData.name;
                buyController.CompletePurchase();
            }

        }
        else //For Coins Packs
        {
            // Coin packs are picked on a later screen, so here the flow only moves on.
            buyController.ShowPackMenu();
        }

    }

    public void GoToSuscribeMenu()
    {
        buyController.GoToSuscriptionMenu();
    }

    private bool IsPhoneAndCodeNumberLengthValid()
    {
        return isCodeValid && isPhoneValid;
    }

    private void Awake()
    {
        buyController = gameObject.GetComponentInParent<BuyController>();
        // All three fields share this filter, so none of them can begin with a zero.
        areaCodeInputField.onValidateInput += delegate (string input, int charIndex, char addedChar) {
            return this.CheckIfFirstNumberIsNotZero(input, charIndex, addedChar);
        };
        phoneNumberInputField.onValidateInput += delegate (string input, int charIndex, char addedChar) {
            return this.CheckIfFirstNumberIsNotZero(input, charIndex, addedChar);
        };
        phoneNumberInputFieldNoAreaCode.onValidateInput += delegate (string input, int charIndex, char addedChar) {
            return this.CheckIfFirstNumberIsNotZero(input, charIndex, addedChar);
        };
    }

    private void OnEnable()
    {
        CountrySelectorSetup();
  

        // Hidden while already in the subscription flow or when the user is premium.
        if (buyController.purchaseData.suscription || BuyBarController.Instance.IAmPremium())
        {
            buttonSuscribe.gameObject.SetActive(false);
        }
        else
        {
            buttonSuscribe.gameObject.SetActive(true);
        }

        // SetCountry, run above, has cleared the fields and their validity flags, so confirm starts
        // disabled.
        buttonConfirm.GetComponent<Button>().interactable = IsPhoneAndCodeNumberLengthValid();
    }

    /// <summary>
    /// Returning '\0' from onValidateInput makes the InputField drop the character. A '0' typed at
    /// index 0 is therefore rejected, while "10" is allowed. charIndex is the insert position, so a
    /// zero inserted at the front later is also dropped.
    /// </summary>
    private char CheckIfFirstNumberIsNotZero(string input, int charIndex, char addedChar)
    {
        if (charIndex == 0 && addedChar == '0')
        {
            addedChar = '\0';
        }

        return addedChar;
    }
} //End of PhoneDataFormController
