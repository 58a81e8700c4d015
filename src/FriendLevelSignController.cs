/*
 * Shows a rank as a sprite and a Nivel label.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendLevelSignController : MonoBehaviour 
{
	public Image signImage;
	public Text signText;

	public Sprite[] friendLevelsSign;

	public void SetLevelSignIn(ProgressDataManager.Rank level) 
	{
		// Rank values start at 1: rank 3 shows sprite 2 and Nivel 3.
		signImage.sprite = friendLevelsSign [(int)level - 1];
		signText.text = "Nivel " + (int)level;
	}
}
