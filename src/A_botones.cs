/*
 * Lays out an accordion list inside a ScrollRect. Buttons alternates a header at each even index
 * with its text panel at the next odd index. One frame after Awake the headers are stacked and
 * their Y positions and the collapsed content height are stored. OnOffText then shows one panel at
 * a time: it restores the stored layout, grows Content and pushes later headers down.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class A_botones : MonoBehaviour {

	public GameObject Content;
	private float InitialHeight;
	public GameObject[] Buttons;
	private ScrollRect rectScroll;
	private List<float> initPositionsList = new List<float>();
	private List<float> initPositionsTextList = new List<float>();

	private void Awake(){
		rectScroll = GetComponent<ScrollRect> ();
		rectScroll.movementType = ScrollRect.MovementType.Elastic;
		StartCoroutine(AwakeDelayed());
	}

	private IEnumerator AwakeDelayed(){
		// Waits for the end of the frame so RectTransform sizes are laid out before they are
		// measured.
		yield return new WaitForEndOfFrame();
		for (int i = 0; i < Buttons.Length; i+=2) {
			if(i >= 2){
				// Each header after the first goes 1.2 of the previous header's height below it;
				// e.g. a previous header at y -100 with height 50 puts this one at -160.
				float posYTemp = Buttons[i-2].GetComponent<RectTransform>().anchoredPosition.y-(Buttons[i-2].GetComponent<RectTransform>().rect.height*1.2f);
				Buttons[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(Buttons[i].GetComponent<RectTransform>().anchoredPosition.x, posYTemp);
			}

			initPositionsList.Add(Buttons[i].GetComponent<RectTransform>().anchoredPosition.y);
		}

		for (int i = 1; i < Buttons.Length; i+=2) {
			if(i >= 3){
				float posYTemp = Buttons[i-1].GetComponent<RectTransform>().anchoredPosition.y-(Buttons[i-1].GetComponent<RectTransform>().rect.height*1.2f);
				Buttons[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(Buttons[i].GetComponent<RectTransform>().anchoredPosition.x, posYTemp);
			}
			
			initPositionsTextList.Add(Buttons[i].GetComponent<RectTransform>().anchoredPosition.y);
		}
		
		for (int i = 1; i < Buttons.Length; i+=2) {
			Buttons[i].SetActive(false);
		}
		// Read while every panel is hidden, so this is the collapsed height that ResetPosAll
		// restores.
		InitialHeight = Content.GetComponent<RectTransform> ().rect.height;
	}

	public void OnOffText(int index)
	{
		// index must be a header's even index; its panel is the element right after it.
		int i = index + 1;
		float textHeight = Buttons[i].GetComponent<RectTransform>().rect.height;
		
		if(!Buttons[i].activeSelf)
		{
			 
			// Collapsing first means only one panel is open at a time, so the growth and shifts
			// below start from the stored layout.
			ResetPosAll(index);
			Buttons[i].SetActive(true);
			float newHeight = Content.GetComponent<RectTransform> ().rect.height + textHeight;
			Content.GetComponent<RectTransform> ().sizeDelta = new Vector2 (Content.GetComponent<RectTransform> ().rect.width, newHeight);

			// Every later header moves down by this panel's height; e.g. index 2 with an 80-high
			// panel moves headers 4, 6 and on down by 80.
			for (int j = index+2; j < Buttons.Length; j+=2) {
				if(j == index+2){
					textHeight = Buttons[j-1].GetComponent<RectTransform>().rect.height;
					Buttons[j].GetComponent<RectTransform>().anchoredPosition = new Vector2(Buttons[j].GetComponent<RectTransform>().anchoredPosition.x, Buttons[j].GetComponent<RectTransform>().anchoredPosition.y-textHeight);
				}else{
					Buttons[j].GetComponent<RectTransform>().anchoredPosition = new Vector2(Buttons[j].GetComponent<RectTransform>().anchoredPosition.x, Buttons[j].GetComponent<RectTransform>().anchoredPosition.y-textHeight);
				}

			}
		}
		else
		{
			Buttons[i].SetActive(false);
			ResetPosAll(index);
		}

	}

	public void ResetPosAll(int index)
	{
		 
		Content.GetComponent<RectTransform> ().sizeDelta = new Vector2 (Content.GetComponent<RectTransform> ().rect.width, InitialHeight);

		 
		for (int i = 1; i < Buttons.Length; i+=2) {
			 
			Buttons[i].SetActive(false);
		}
		for (int i = 0; i < Buttons.Length; i += 2)
		{
			int listIndex = i / 2;
			float lastPosY = initPositionsList[listIndex];

			Buttons[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(Buttons[i].GetComponent<RectTransform>().anchoredPosition.x, lastPosY);
		}
	}

}
