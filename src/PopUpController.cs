/*
 * Shows a reusable message pop-up with one main button whose click actions are added as listeners.
 * Each disable clears those listeners and leaves a single close action, so callbacks attached
 * while it is shown last only until the pop-up hides.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopUpController : MonoBehaviour {

	public SignController popUpMessage;
	public SignController buttonSign;
	public GameObject closeBtn;

	private Button MainButton;

	public void Show(string text, string btnText, Action callback = null, bool showClose = false)
	{
		gameObject.SetActive (true);
		closeBtn.SetActive (showClose);

		SetSignMessage (text);
		SetButtonText (btnText);
		SetOnClickDelegate (callback);
	}

	public void SetSignMessage (string smallMessage){
		popUpMessage.SetText (smallMessage);
	}
	public void SetButtonText (string smallButtonMessage){
		buttonSign.SetText (smallButtonMessage);
	}
	public void ClosePopUp(){
		popUpMessage.SetText(string.Empty);
		buttonSign.SetText(string.Empty);
		gameObject.SetActive (false);
	}
	/// <summary>
	/// A null callback adds nothing; otherwise the callback is appended to whatever listeners the
	/// button already has.
	/// </summary>
	public void SetOnClickDelegate(Action callback){
		if (callback != null) {
			if (MainButton == null) {
				MainButton = buttonSign.gameObject.GetComponent<Button> ();
			}
			MainButton.onClick.AddListener (delegate(){
				callback ();
			});
		}
	}
	void Awake(){
		MainButton = buttonSign.gameObject.GetComponent<Button> ();
	}

	void OnDisable(){
		MainButton.onClick.RemoveAllListeners ();
		MainButton.onClick.AddListener (delegate(){
			ClosePopUp();
		});
	}
}
