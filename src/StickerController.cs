using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slot view for a Sticker: copies its number, counts, image and frame into the UI and moves the
/// slot.
/// </summary>
public class StickerController : MonoBehaviour {

	public Sticker stickerInfo;

	/// <summary>
	/// Taken in Awake; the position methods move the slot through it.
	/// </summary>
	RectTransform myRectTransform;

	public Image stickerImage;					// Generado de manera automatica con los datos requeridos por el Sticker

	public Text stickerNumberText;
	public Text stickerCommentsText;
	public Text stickerLikesText;
    Texture stickerBorder;

	bool debugFlag = true;

	void Awake(){
		myRectTransform = GetComponent<RectTransform>();
	}

	// Set up de los stickers
	public void SetStickerData(Sticker sd){
		stickerInfo = sd;
	}

    // Un get extra de la figurita
    public Texture GetStickerBorder()
    {
        return stickerBorder;
    }

    //Lo que realmente se carga en el objeto
    public void SetupSticker(){
		stickerNumberText.text = "#"+stickerInfo.GetStickerNumber();
		stickerCommentsText.text = stickerInfo.GetStickerCommentsAmount();
		stickerLikesText.text = stickerInfo.GetStickerLikes();		
		stickerImage.sprite = stickerInfo.GetStickerImage();
        GetComponent<RawImage>().texture = stickerInfo.GetStickerBorder();
        // Kept so the frame can be read back later through GetStickerBorder.
        stickerBorder = stickerInfo.GetStickerBorder();

    }

	// Control por parte del manejador del contenedor, estado de visivilidad del objeto
	public void ShowSticker(){
		this.gameObject.SetActive(true);
	}

	public void HideSticker(){
		this.gameObject.SetActive(false);
	}

	public void SetNewLocalXPosition(float newXPosition){
		myRectTransform.anchoredPosition = new Vector2(newXPosition, myRectTransform.anchoredPosition.y);
	}
	
	public void SetNewLocalYPosition(float newYPosition){
		myRectTransform.anchoredPosition = new Vector2(myRectTransform.anchoredPosition.x, newYPosition);
	}
	
	public void SetNewLocalPosition(float newXPosition, float newYPosition){
		myRectTransform.anchoredPosition = new Vector2(newXPosition, newYPosition);
	}
	
	public void SetNewGlobalXPosition(float newXPosition){
		myRectTransform.position = new Vector2(newXPosition, myRectTransform.position.y);
	}
	
	public void SetNewGlobalYPosition(float newYPosition){
		myRectTransform.position = new Vector2(myRectTransform.position.x, newYPosition);
	}
	
	public void SetNewGlobalPosition(float newXPosition, float newYPosition){
		myRectTransform.position = new Vector2(newXPosition, newYPosition);
	}
	
	public Vector2 getNotificationPositionLocal(){
		return myRectTransform.anchoredPosition;
	}
	
	public Vector3 getNotificationPositionGlobal(){
		return myRectTransform.position;
	}
}
