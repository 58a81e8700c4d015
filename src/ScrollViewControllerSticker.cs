using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Recycling scroll list: when a slot passes a boundary it is moved to the opposite end and the
/// content is shifted back by one slot spacing, so a fixed set of slots appears as an endless list.
/// </summary>
public class ScrollViewControllerSticker : MonoBehaviour {
	
	// Reference to be set in the inspector, these are the limiters of the container
	public RectTransform menuCenter;
	public RectTransform upperBoundary;
	public RectTransform lowerBoundary;

	public RectTransform myRectTransform;

	//Our main object
	public RectTransform[] objectsArray;

	// Local variables for the script use
	private bool debugFlag = true;
	private bool testFlag = true;
	bool testLoad = false;
	
	/// <summary>
	/// Indices into objectsControllersArray of the slots at the top and bottom of the visible
	/// order; they wrap around the array as slots are recycled.
	/// </summary>
	private int firstNotificationArrayPosition;
	private int lastNotificationArrayPosition;

	/// <summary>
	/// Vertical spacing between slots, taken once from the first two slots in Start; every recycle
	/// step moves by exactly this amount.
	/// </summary>
	private int distanceBetweenNotifications;

	StickersContainer[] objectsControllersArray;

	//Drag direction, 1 = up, -1 = down
	private int dragDirection;
	private float previousYPosition;

	private void RenovateNotificationObject(){
		//check for when the container is taken to the up
		if(dragDirection == 1){
			// Only the current top slot is checked first, so nothing is recycled until the first
			// slot in order has crossed the upper boundary.
			if(upperBoundary.position.y < objectsControllersArray[firstNotificationArrayPosition].getNotificationPositionGlobal().y){
				// Slots are visited in display order, from the top one down.
				for(int k = 0, i = firstNotificationArrayPosition; k < objectsControllersArray.Length; k++, i = (i + 1) % objectsControllersArray.Length){
					if(upperBoundary.position.y < objectsControllersArray[i].getNotificationPositionGlobal().y){
						RopositionNotificationContainer();
						RepositionTheRestOfTheObjects(i);
						UpdateBoardersStatus(i);
						LoadObjectWithNewData(dragDirection, objectsControllersArray[i]);
						// Content was moved down by one spacing for this slot, so the stored previous
						// position is adjusted to match; otherwise the next frame would read the
						// shift as a drag in the opposite direction.
						previousYPosition -= distanceBetweenNotifications;
					}
				}
			}
		}
		//check for when the container is taken to the down
		if ((dragDirection == -1) && (lastStickerLoaded > objectsControllersArray.Length)){
			if(lowerBoundary.position.y  > objectsControllersArray[lastNotificationArrayPosition].getNotificationPositionGlobal().y){
				// Slots are visited in display order, from the bottom one up.
				for(int k = 0, i = lastNotificationArrayPosition; k < objectsControllersArray.Length; k++, i = (i + objectsControllersArray.Length - 1) % objectsControllersArray.Length){
					if(lowerBoundary.position.y > objectsControllersArray[i].getNotificationPositionGlobal().y){
                        RopositionNotificationContainer();
						RepositionTheRestOfTheObjects(i);
						UpdateBoardersStatus(i);
						LoadObjectWithNewData(dragDirection, objectsControllersArray[i]);
						// Mirrors the upward case: keeps previousYPosition in step with the content shift.
						previousYPosition += distanceBetweenNotifications;
					}
				}
			}

		}
	}

	/// <summary>
	/// Shifts every slot except the recycled one by one spacing in the drag direction, undoing on
	/// the slots the container shift made in RopositionNotificationContainer.
	/// </summary>
	private void RepositionTheRestOfTheObjects(int avoidableObjectIndex){
		float yPosition;
		for(int j = 0; j < objectsControllersArray.Length; j++){
			if(j != avoidableObjectIndex){
				yPosition = objectsControllersArray[j].getNotificationPositionLocal().y + (dragDirection * distanceBetweenNotifications);
				objectsControllersArray[j].SetNewLocalYPosition(yPosition);
			}
		}
	}
	
	//Actualizacion de los lmites del array de objetos, deben estar los limitadores hacia arriba y abajo, es decir, los puntos desde donde se empieza a reciclar
	private void UpdateBoardersStatus(int notificationIndex){
		float lastPosition;
		if(dragDirection == 1){
			lastPosition = objectsControllersArray[lastNotificationArrayPosition].getNotificationPositionLocal().y - distanceBetweenNotifications;
			objectsControllersArray[notificationIndex].SetNewLocalYPosition(lastPosition);
			if(notificationIndex < objectsArray.Length-1){
				firstNotificationArrayPosition = notificationIndex + 1;
			}else{
				firstNotificationArrayPosition = 0;
			}
			lastNotificationArrayPosition = notificationIndex;
		}
		if(dragDirection == -1){
			lastPosition = objectsControllersArray[firstNotificationArrayPosition].getNotificationPositionLocal().y + distanceBetweenNotifications;
			objectsControllersArray[notificationIndex].SetNewLocalYPosition(lastPosition);
			if(notificationIndex > 0){
				lastNotificationArrayPosition = notificationIndex - 1;
			}else{
				lastNotificationArrayPosition = objectsArray.Length - 1;
			}
			firstNotificationArrayPosition = notificationIndex;
		}
	}

    /// <summary>
    /// Running count of items loaded; starts at the slot count after Start and goes up or down by
    /// one per recycled slot.
    /// </summary>
    int lastStickerLoaded;
	private void LoadObjectWithNewData(int sign, StickersContainer notificationController){		
		if(sign == 1){
			lastStickerLoaded++;
		}
		if(sign == -1){
            lastStickerLoaded--;
		}
	}
		
	private void UpdateDragDirection(){
		// Sign gives 1, -1, or 0 when the content did not move; with 0 neither recycle branch
		// runs.
		dragDirection = Math.Sign(myRectTransform.position.y - previousYPosition);
        previousYPosition = myRectTransform.position.y;
    }

	private void RopositionNotificationContainer(){
		// Moves the container against the drag by one spacing, so the visible content stays still
		// while slots are rearranged.
		float yPosition = myRectTransform.anchoredPosition.y + (-dragDirection * distanceBetweenNotifications);
		myRectTransform.anchoredPosition = new Vector2(myRectTransform.anchoredPosition.x, yPosition);
	}

    void Start(){
		myRectTransform = gameObject.GetComponent<RectTransform>();
		// Requires at least two slots in objectsArray; the distance is truncated to a whole
		// number.
		distanceBetweenNotifications = (int)(Mathf.Abs(objectsArray[1].anchoredPosition.y - objectsArray[0].anchoredPosition.y));
		objectsControllersArray = new StickersContainer[objectsArray.Length];
		lastStickerLoaded = 0;
		
		for(int i = 0; i < objectsArray.Length; i ++){
			objectsControllersArray[i] = objectsArray[i].GetComponent<StickersContainer>();
			LoadObjectWithNewData(1, objectsControllersArray[i]);
		}
        firstNotificationArrayPosition = 0;
        lastNotificationArrayPosition = objectsControllersArray.Length - 1;
        previousYPosition = myRectTransform.position.y;
    }

	// Update is called once per frame
	void Update () {

		//Actualizamos la posicion y direccion para saber hacia donde fue arrastrado el contenido
		UpdateDragDirection();
		
		//Comenzamos a recyclar los objetos que van entrando enla escena
		RenovateNotificationObject();
    }

}
