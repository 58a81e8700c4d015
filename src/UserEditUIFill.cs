/*
 * Fills a profile edit form from User.data when the scene starts. It sets the name fields, the
 * birth date split into day, month and year text, the phone area and number, the email, and the
 * gender toggles. The coin reward object is shown only while User.alreadyEdited is false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UserEditUIFill : MonoBehaviour {

	[SerializeField]
	private InterfaceActions actions;

	[SerializeField]
	private InputField emailField;

	[SerializeField]
	private InputField nameField;

	[SerializeField]
	private InputField lastNameField;

	[SerializeField]
	private Toggle maleToggle;

	[SerializeField]
	private Toggle femaleToggle;

	[SerializeField]
	private Text dayField;

	[SerializeField]
	private Text monthField;

	[SerializeField]
	private Text yearField;

	[SerializeField]
	private Dropdown carrierField;

[SerializeField]
	private InputField areaField;

	[SerializeField]
	private InputField numberField;

	[SerializeField]
	private GameObject winCoins;
		
	void Start () 
	{
        //activa coins si no ha completado esta accion
        winCoins.SetActive(!User.alreadyEdited);

        nameField.text = User.data.firstname;
		lastNameField.text = User.data.lastname;
        var birthDate = User.data.birthDateTime;
        // Values are written without leading zeros, so 5 March gives "5" and "3".
        dayField.text = birthDate.Day.ToString();
        monthField.text = birthDate.Month.ToString();
        yearField.text = birthDate.Year.ToString();
        areaField.text = User.data.areaCode;
		numberField.text = User.data.phone;
        var email = User.data.email;
        Debug.Log("EMAIL: "+ email);
        // An address holding either marker counts as a placeholder and shows as an empty field;
        // Contains here is case-sensitive.
        if (email.Contains("notRealEmailForUser") || email.Contains("@fanalbum.example"))
        {
            emailField.text = String.Empty;
        }
        else
        {
            emailField.text = email;
        }


        // Only "M", in either case, counts as male; any other value, including an empty string,
        // selects female.
        var isMale = User.data.gender.ToUpper() == "M";
		actions.SetGender (isMale);

		// The toggles are set to opposite states, so exactly one is on.
		maleToggle.isOn = isMale;
		femaleToggle.isOn = !isMale;
	}
}
