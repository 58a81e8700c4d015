/*
 * Binds one FriendSticker to a tile: SetStickerController fills the texts and border, Update polls
 * the sticker's image each frame and shows it once loaded, and a tap forwards the sticker to the
 * scene's FriendStickerPanelController.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendStickerController : MonoBehaviour 
{
	public Image stickerImage;

	public Text stickerNumberText;
	public Text stickerCommentsText;
	public Text stickerLikesText;

	public RectTransform downloadIcon;

	FriendSticker friendStickerData;

	FriendStickerPanelController myPanelController;

	public RawImage stickerBorder;

	public void SetStickerController(FriendSticker fs)
	{
		friendStickerData = fs;
		SetupStickerData ();
	}

	public void StickerSelected()
	{
		myPanelController.StickerSelected (friendStickerData);
	}

	void SetupStickerData()
	{
		stickerImage.sprite = null;
		stickerNumberText.text = friendStickerData.number.ToString ();
		stickerCommentsText.text = friendStickerData.commentsAmount.ToString ();
		stickerLikesText.text = friendStickerData.likesAmount.ToString ();
		// The field is replaced by this object's own RawImage, so the border is drawn on the tile
		// itself.
		stickerBorder = GetComponent<RawImage> ();
			
		// Probability 0 to 3 picks a border texture from Resources; other values keep the current
		// one.
		switch(friendStickerData.probability)
		{
		case 0:
			stickerBorder.texture = Resources.Load("B_luna") as Texture;
			break;
		case 1:
			stickerBorder.texture = Resources.Load("B_bronce") as Texture;
			break;
		case 2:
			stickerBorder.texture = Resources.Load("B_plata") as Texture;
			break;
		case 3:
			stickerBorder.texture = Resources.Load("B_oro") as Texture;
			break;
		}
	}

	void CanIPutImage()
	{
		if(friendStickerData.image != null)
		{
			stickerImage.sprite = friendStickerData.image;
			downloadIcon.gameObject.SetActive(false);
		}
		else
		{
			downloadIcon.gameObject.SetActive(true);
		}
	}

	void Start()
	{
		myPanelController = FindObjectOfType<FriendStickerPanelController> ();
	}

	void Update()
	{
		// Checked each frame; the download icon stays visible until the image arrives.
		if(friendStickerData.image != stickerImage.sprite)
		{
			CanIPutImage();
		}
	}
}
