using UnityEngine;
using UnityEngine.UI;

/**
* This class is managing the drag and drop functionality for stickers
*
*/
public class MyDraggable : MonoBehaviour {

	public Transform parentToReturnTo;
	Vector2 initPos;
	/// <summary>
	/// Static, so the flag is shared by every sticker.
	/// </summary>
	static bool isDragging = false;
	public static bool IsDragging {
		get {
			return isDragging;
		} 
		private set {
			isDragging = value;
		}
	}
	public static void OnBeginDrag(){
		IsDragging = true;
	}
	public static void OnEndDrag(){
		IsDragging = false;
	}
	int stickerID;

	void Awake() {
		parentToReturnTo = this.transform.parent;
		initPos = GetComponent<RectTransform>().anchoredPosition;
		// Resets the shared flag whenever any sticker wakes.
		IsDragging = false;
	}

	void OnEnable() {
		// If there is no holder data, stickerID keeps its previous value.
		if(GetComponent<StickerHolder>().GetNewHolderStickerData()!=null){
			stickerID = GetComponent<StickerHolder>().GetNewHolderStickerData().id;
		}
		// Read again on each enable, so Drop returns the sticker to where it was when enabled.
		parentToReturnTo = this.transform.parent;
		initPos = GetComponent<RectTransform>().anchoredPosition;
		GetComponent<BoxCollider2D>().enabled = true;
	}


	void Update () {
		// Runs every frame the left button is held; Unity maps the first touch to mouse button 0.
		if(Input.GetMouseButton(0)){
			transform.position = Input.mousePosition;
		}
	}

	/**
	 * method will be invoked when a sticker is dropped
	 * 
	 */
	public void Release(){
		// Own collider is off so the raycast cannot report this sticker.
		GetComponent<BoxCollider2D>().enabled = false; //desactivamos el collider al solar el dibujo
		RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector3.forward);
		if ( hit.collider!=null && hit.collider != GetComponent<BoxCollider2D>()){ //comprobamos que el dibujo se ha soltado dentro del contorno de una imagen
			StickerHolder targetHolder = hit.transform.gameObject.GetComponent<StickerHolder>();
			if(targetHolder != null){
				if(targetHolder.GetNewHolderStickerData()!= null){ //comprobamos que el gameobject tiene informacion acerca de su sticker
					print (hit.transform.gameObject.GetComponent<StickerHolder>().GetNewHolderStickerData().id);
					// Only a slot with the same id accepts the sticker.
					if(targetHolder.GetNewHolderStickerData().id==stickerID){ //comparamos los Ids de los dibujos
						IsDragging = false;
						// An already-stuck slot sends the sticker back to the bar.
						if(targetHolder.GetNewHolderStickerData().pegada==true){
							print("FAIL ");
							Drop();
						}
						else{
							hit.transform.Find("StickerImage").GetComponent<RawImage>().texture = transform.Find("StickerImage").GetComponent<RawImage>().texture;
							// A normal sticker is stuck with -1 and its data removed. A special
							// one keeps its data and passes its sibling index.
							if(GetComponent<StickerHolder>().specialSticker==false){
								StickerManager.StickTheSticker(GetComponent<StickerHolder>().GetNewHolderStickerData(), targetHolder.gameObject,-1); //Pegamos el dibuo
								GetComponent<StickerHolder>().DeleteHolderStickerData();
							}
							else{
								StickerManager.StickTheSticker(GetComponent<StickerHolder>().GetNewHolderStickerData(), targetHolder.gameObject, transform.GetSiblingIndex());
							}
							Drop();
						}
					}else{
						Drop ();
					}
				}
				else{
					Drop();
				}
			}
			else{
				Drop();
			}
		}
		else
		{
			Drop();
		}
		GetComponent<BoxCollider2D>().enabled = true;
		// After any release the component disables itself and stops following the pointer.
		GetComponent<MyDraggable>().enabled=false;

	}

	/**
	 * Returns the sticker to its original parent and position
	 * 
	 */
	private void Drop(){
		// Setting parent keeps the world position; the next line restores the original anchored
		// position.
		transform.parent = parentToReturnTo;
		GetComponent<RectTransform>().anchoredPosition = initPos;
		GetComponent<BoxCollider2D>().enabled = true;
	}
	void OnDisable() { 

	}
}
