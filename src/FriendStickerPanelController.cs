/*
 * Fills a fixed set of two-slot containers from a friend's stickers using one cyclic cursor, and
 * refills one container whenever the vertical scroll snaps. A chosen sticker goes to the parent
 * FriendsPanelController, which starts a proposal. SetStickersItems must run before the panel is
 * enabled, because OnEnable reads the sticker array.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendStickerPanelController : MonoBehaviour 
{
	public SignController mainSign;
	public FriendsStickersContainer[] stickersContainters;

	public VerticalScrollSnap verticalScrollSnap;

	public Text EmptyText;

	FriendsPanelController friendPanelController;
	FriendSticker[] friendsStickers;

	/// <summary>
	/// Index of the last sticker handed to a container; wraps to 0 after the last one.
	/// </summary>
	int lastStickerIdLoaded;

	string stickerOwnerUsername;

	bool isChallenge = false;

	public void SetStickersItems(FriendSticker[] stickersToShow, string owner, bool challenge)
	{
		friendsStickers = stickersToShow;
		stickerOwnerUsername = owner;
		isChallenge = challenge;

		if(friendsStickers.Length != 0)
		{
			FriendSticker[] stickers = new FriendSticker[2];

			lastStickerIdLoaded = -1;

			// Example with three stickers and two containers: the first reads 0 and 1 and loads
			// them swapped as 1, 0; the second reads 2 and 0 and loads 0, 2; the cursor ends at 0.
			for(int i = 0; i < stickersContainters.Length; i++)
			{
				for(int j = 0; j < 2; j++)
				{
					if(lastStickerIdLoaded < friendsStickers.Length - 1)
					{
						lastStickerIdLoaded++;
					}
					else
					{
						lastStickerIdLoaded = 0;
					}

					stickers[j] = friendsStickers[lastStickerIdLoaded];
				}

				FriendSticker f = stickers[0];
				stickers[0] = stickers[1];
				stickers[1] = f;

				stickersContainters[i].loadStickers(stickers);
			}
		}
		else
		{
			verticalScrollSnap.gameObject.SetActive(false);
			EmptyText.gameObject.SetActive(true);
		}

		if(isChallenge)
		{
			if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
			{
				mainSign.SetText ("¡Estes são os adesivos\nvocê pode desafiar!");
			}
			else
			{
				mainSign.SetText ("¡Estos son los stickers\nque puedes desafiar!");
			}
		}
		else
		{
			if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
			{
				mainSign.SetText ("¡Estes são os adesivos\nvocê pode trocar!");
			}
			else
			{
				mainSign.SetText ("¡Estos son los stickers\nque puedes intercambiar!");	
			}
		}
	}

	/// <summary>
	/// snapedFrom below 0 moves the cursor forward, putting each new sticker in slot 0 and pushing
	/// the previous one to slot 1; otherwise the cursor moves back and fills slots in order. From
	/// cursor 0 with three stickers, a forward snap loads 2, 1. When the cursor is already at the
	/// last sticker it resets to 0 in either direction.
	/// </summary>
	public void UpdateStickerWhenSnaped(int id, int snapedFrom)
	{
		FriendSticker[] stickers = new FriendSticker[2];

		Debug.Log ("Snaped: " + snapedFrom);

		for(int j = 0; j < 2; j++)
		{
			if(lastStickerIdLoaded < friendsStickers.Length - 1)
			{
				if(snapedFrom < 0)
				{
					lastStickerIdLoaded++;

					FriendSticker f = stickers[0];
					stickers[0] = stickers[1];
					stickers[1] = f;

					stickers[0] = friendsStickers[lastStickerIdLoaded];
				}
				else
				{
					lastStickerIdLoaded = lastStickerIdLoaded > 0 ? lastStickerIdLoaded - 1 : friendsStickers.Length - 1;

					stickers[j] = friendsStickers[lastStickerIdLoaded];
				}
			}
			else
			{
				lastStickerIdLoaded = 0;
				stickers[j] = friendsStickers[lastStickerIdLoaded];
			}
		}

		stickersContainters[id].loadStickers(stickers);
	}

	public void StickerSelected(FriendSticker selectedSticker)
	{
		friendPanelController.SetStickerTo(selectedSticker);
		friendPanelController.StartProposal();
	}

	void Awake()
	{
		verticalScrollSnap.SetCallbackWhenSnap (UpdateStickerWhenSnaped);

		friendPanelController = gameObject.GetComponentInParent<FriendsPanelController> ();
	}

	void OnEnable()
	{
		mainSign.gameObject.SetActive (true);

		if (friendsStickers.Length == 0) 
		{
			if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
			{
				EmptyText.text = "<color=#791352>" + stickerOwnerUsername + "</color> atualmente não tem adesivos disponíveis.\n\ntente mais tarde";
			}
			else
			{
				EmptyText.text = "<color=#791352>" + stickerOwnerUsername + "</color> en este momento no tiene stickers disponibles.\n\nIntenta mas tarde";
			}

			EmptyText.gameObject.SetActive (true);
			verticalScrollSnap.gameObject.SetActive(false);
		} 
		else 
		{
			verticalScrollSnap.gameObject.SetActive(true);
			EmptyText.gameObject.SetActive (false);
		}
	}
}
