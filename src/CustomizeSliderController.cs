/*
 * Wraps a UI slider that picks a whole or fractional amount and copies the current value as text
 * onto a sign every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizeSliderController : MonoBehaviour {

	public SignController signShowerObject;
	public Slider sliderScript;

	/// <summary>
	/// The integer overload also forces whole-number steps; the float overload leaves that setting
	/// as it is.
	/// </summary>
	public void SetMinMaxValue(int minValue, int maxValue){
		sliderScript.minValue = minValue;
		sliderScript.maxValue = maxValue;
		sliderScript.wholeNumbers = true;
	}

	public void SetMinMaxValue(float minValue, float maxValue){
		sliderScript.minValue = minValue;
		sliderScript.maxValue = maxValue;
	}

	public void SetSelectedValue(float value){
		sliderScript.value = value;
		signShowerObject.SetText (sliderScript.value.ToString ());
	}

	public int GetSelectedValue(){
		return (int) sliderScript.value;
	}

	void UpdateStickerPackAmounts(){
		signShowerObject.SetText(sliderScript.value.ToString());
	}

	void Update () {
		UpdateStickerPackAmounts ();
	}
}
