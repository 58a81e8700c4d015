/*
 * Holds inspector references to the premium menu's text fields and signs and defines no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class PremiumMenuController : MonoBehaviour {

	public Text mainText;
	public SignController creditsText;
	public SignController packsText;
	public SignController challengeText;
	public SignController swapText;
	public SignController triviaText;
	public SignController giftsText;

}
