/*
 * Sets the main and sub text of a two-line sign, separately or both at once, through serialized
 * text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class TwoLinesSignController : MonoBehaviour {
	
	[SerializeField]
	private Text MainText;
	[SerializeField]
	private Text SubText;

	public void SetMainText(string mainText){
		MainText.text = mainText;
	}
	public void SetSubText(string subText){
		SubText.text = subText;
	}

	public void SetAllTexts(string mainText, string subText){
		MainText.text = mainText;
		SubText.text = subText;
	}
}
