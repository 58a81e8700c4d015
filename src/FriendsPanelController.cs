/*
 * Switches the friends screen between the friend selector, the invite form and the two sticker
 * scrolls. It takes fetched stickers from FriendDataManager and loads their images one per frame.
 * It then sends a challenge or swap proposal and reports the outcome in a popup. isChallenge, set
 * by SetChallenge or SetSwap from the sticker callbacks, decides which request StartProposal
 * sends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendsPanelController : MonoBehaviour 
{
	StickerManager stickerManager;

	public InviteFriendsForm inviteFriends;
	public FriendsSelectorPanelController selectorSelectorPanel;

	public FriendStickerPanelController stickerPanelController;
	public GameObject stickerScroll;
	public GameObject stickerScrollIntercambios;

	public FriendsPopUpController popUp;

	public RectTransform waitingPanel;

	FriendObject friendSelectedTo;
	FriendSticker stickerSelectedTo;

	FriendSticker[] friendsStickers;

	bool isChallenge = false;

	int stickerID;

	int index = 0;

	public void ShowFriendSelector()
	{
		// The invite form is hidden only when a StickerManager was found in Start.
		if(stickerManager != null)
		{
			inviteFriends.gameObject.SetActive (false);
		}
		stickerScroll.SetActive (false);
		stickerScrollIntercambios.SetActive (false);
		selectorSelectorPanel.gameObject.SetActive (true);
	}

	public void ShowInviteFriend()
	{
		selectorSelectorPanel.gameObject.SetActive (false);
		stickerScroll.SetActive (false);
		stickerScrollIntercambios.SetActive (false);
		inviteFriends.gameObject.SetActive (true);
	}

	public void ShowStickerPanel()
	{
		selectorSelectorPanel.gameObject.SetActive (false);
		inviteFriends.gameObject.SetActive (false);
		stickerScroll.SetActive (true);
	}

	public void ShowIntercambiosStickerPanel()
	{
		selectorSelectorPanel.gameObject.SetActive (false);
		inviteFriends.gameObject.SetActive (false);
		stickerScrollIntercambios.SetActive (true);
	}

	public void SetFriendTo(FriendObject friend)
	{
		friendSelectedTo = friend;
	}

	public void SetStickerTo(FriendSticker sticker)
	{
		stickerSelectedTo = sticker;
	}

	/// <summary>
	/// This id, not the sticker chosen on the panel, is what StartProposal sends.
	/// </summary>
	public void SetStickerID(StickerHolder sH)
	{
		StickerData s = sH.GetNewHolderStickerData ();

		stickerID = s.id;
	}

	public void PrepareStickers(FriendSticker[] sStickers)
	{
		friendsStickers = sStickers;
		// A chain still running for the previous stickers stops, and the new one starts at 0.
		StopCoroutine ("DoQueue");
		index = 0;
		StartCoroutine ("DoQueue");
	}

	/// <summary>
	/// Starts SetupStickerImage for one sticker per frame and restarts itself by name until every
	/// sticker is started, then resets index. Index 0 is read first, so the array needs at least
	/// one sticker.
	/// </summary>
	public IEnumerator DoQueue()
	{
		StartCoroutine (friendsStickers [index].SetupStickerImage ());

		yield return new WaitForEndOfFrame();

		index++;

		if(friendsStickers.Length - 1 >= index)
		{
			StartCoroutine("DoQueue");		
		}
		else
		{
			StopCoroutine(DoQueue());
			index = 0;
		}
	}

	public void SetChallenge()
	{
		isChallenge = true;
	}

	public void SetSwap()
	{
		isChallenge = false;
	}

	/// <summary>
	/// Skips when no stickers were ever prepared; friendSelectedTo must be set first because its
	/// name labels the empty message.
	/// </summary>
	public void PrepareStickerScene()
	{
		if(friendsStickers != null)
		{
			stickerPanelController.SetStickersItems (friendsStickers, friendSelectedTo.name, isChallenge);
		}
	}

	/// <summary>
	/// The loader opened here is closed by whichever Finalize callback the response selects.
	/// </summary>
	public void StartProposal()
	{
		if(isChallenge)
		{
			StartCoroutine(FriendDataManager.ChallengeFriend(friendSelectedTo.id, stickerID, FinalizeProposalOk, FinalizeProposalWrongStickerUsed, FinalizeProposalWrongUnknown));
		}
		else
		{
			StartCoroutine(FriendDataManager.SwapWithFriend(friendSelectedTo.id, stickerID, FinalizeProposalOk, FinalizeProposalWrongStickerUsed, FinalizeProposalWrongUnknown));
		}

		Loader.InstanceLoader ();
	}

	public void FinalizeProposalOk()
	{
		Loader.DestroyLoader ();

		if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
		{
			popUp.SetSignMessage("Agora você deve esperar para o seu amigo para responder");
		}
		else
		{
			popUp.SetSignMessage("Ahora debes aguardar a que responda tu amigo");
		}

		popUp.SetButton1("Ok", ShowFriendSelector);
		popUp.ShowSingleButtonPopUp();

		// Only success clears the selection. The used-sticker popup gives its button no action,
		// while the unknown-error popup leads back to the selector with the selection kept.
		friendSelectedTo = null;
		stickerSelectedTo = null;
	}

	public void FinalizeProposalWrongStickerUsed()
	{
		Loader.DestroyLoader ();

		if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
		{
			popUp.SetSignMessage("O adesivo seleccionado e foi usada");
		}
		else
		{
			popUp.SetSignMessage("El sticker seleccionado ya fue utilizado");
		}

		popUp.SetButton1("Ok", null);
		popUp.ShowSingleButtonPopUp();
	}

	public void FinalizeProposalWrongUnknown()
	{
		Loader.DestroyLoader ();

		if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
		{
			popUp.SetSignMessage("Sentimos muito. Houve um erro, por favor tente mais tarde");
		}
		else
		{
			popUp.SetSignMessage("Lo sentimos. Hubo un error, intentalo mas tarde");
		}

		popUp.SetButton1("Ok", ShowFriendSelector);
		popUp.ShowSingleButtonPopUp();
	}

	void Start () 
	{
		stickerManager = FindObjectOfType<StickerManager> ();
		ShowFriendSelector();
	}
}
