using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sign with a main and a sub text line, both set in the inspector.
/// </summary>
public class TwoLinesSignController : MonoBehaviour {
	
	[SerializeField]
	private Text MainText;
	[SerializeField]
	private Text SubText;

	public void SetMainText(string mT){
		MainText.text = mT;
	}
	public void SetSubText(string sT){
		SubText.text = sT;
	}

	public void SetAllTexts(string mT, string sT){
		MainText.text = mT;
		SubText.text = sT;
	}
}
