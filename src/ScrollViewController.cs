/*
 * Shows notifications in a vertical scroll list that reuses a fixed pool of item objects. Once
 * caching ends, it creates and fills the smaller of the notification count and objectsAmountLimit
 * items. While the user drags, items that pass a boundary move to the other end and reload with
 * the next or previous notification. lastNotificationLoaded is the number of the notification at
 * the bottom of the window, and the two array positions mark which pool slots are at the top and
 * bottom. Near either end of the list, items are pulled back toward bouncer markers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class ScrollViewController : MonoBehaviour {

	public GameObject prefabObject;

	/// <summary>
	/// The first and last positions index objectsControllersArray as a ring: the slot after the
	/// bottom one, wrapping past the end to 0, is the top.
	/// </summary>
	private int firstNotificationArrayPosition, lastNotificationArrayPosition, baseObjectVerticalSize, objectsInContainer;
	private NotificationController[] objectsControllersArray;
	private int dragDirection;
	private float previousYPosition;
	public float Elasticity = 0.1f;
	private bool setBouncingOn = true;

	public RectTransform upperBoundary, lowerBoundary, UpperBouncer, LowerBouncer;
	public int lastNotificationLoaded, objectsAmountLimit;
	public RectTransform scrollContainer;

	private bool endCaching;
	public GameObject loadingScreen;

	void UpdateDragDirection ()
	{
		// Movement under 2 units counts as still (0), so small jitter does not trigger recycling.
		if (Mathf.Abs (scrollContainer.position.y - previousYPosition) >= 2) {
			dragDirection = Math.Sign (scrollContainer.position.y - previousYPosition); //1 mueve para arriba, -1 mueve para abajo
		} else {
			dragDirection = 0;
		}
		previousYPosition = scrollContainer.position.y;
	}

	void resizeContainerToObjectsAmount (int amount) {
		int positionAdjust = 0;
			
		for (int i = 0; i < amount; i++) {
			// Multiplication binds before %, so with an even item height the term is 0 and the
			// container shifts down by half the height it gains: height 100 and 3 items grow it by
			// 300 and move it down 150.
			positionAdjust += (((baseObjectVerticalSize / 2) + (baseObjectVerticalSize * (i + 1) % 2)));
			Debug.Log ("position adjustment is " + positionAdjust);
		}

		scrollContainer.sizeDelta = new Vector2 (scrollContainer.sizeDelta.x, scrollContainer.sizeDelta.y +
		(baseObjectVerticalSize * amount));

		scrollContainer.anchoredPosition = new Vector2 (scrollContainer.anchoredPosition.x, scrollContainer.anchoredPosition.y - positionAdjust);
	}

	void BounceTo (float dy, float force)
	{
		float currentPositionAdjust;
		for (int i = 0; i < objectsControllersArray.Length; i++) {
			// The step is the overshoot times force times deltaTime, so larger overshoots pull
			// back faster; an overshoot of 40 with Elasticity 0.1 at 60 fps moves the items about
			// 0.07 units per frame.
			currentPositionAdjust = objectsControllersArray [i].getNotificationYPositionLocal () - dy * force * Time.deltaTime;
			objectsControllersArray [i].SetNewLocalPositionY (currentPositionAdjust);
		}
	}

	void CheckBounds ()
	{
		float difference = 0;
		bool setInertia = true;

		// The top bounce applies only while notification 1 is inside the window. A positive
		// difference means the top item has dropped below UpperBouncer, so the items are pulled up
		// and ScrollRect inertia is switched off.
		if (lastNotificationLoaded <= objectsAmountLimit) {
			difference = (UpperBouncer.position.y - objectsControllersArray [firstNotificationArrayPosition].getNotificationYPositionGlobal ());

			if (difference > 0) {
				GetComponent<ScrollRect> ().inertia = false;
				BounceTo (-difference, Elasticity);
				setInertia = false;
			}
		}

		if (NotificationManager.IsLastNotification (lastNotificationLoaded)) {
			// Mirror case at the bottom: once the last notification is loaded, a bottom item above
			// LowerBouncer gives a positive difference and the items are pulled down.
			difference = -(LowerBouncer.position.y - objectsControllersArray [lastNotificationArrayPosition].getNotificationYPositionGlobal ());

			if (difference > 0) {
				GetComponent<ScrollRect> ().inertia = false;
				BounceTo (difference, Elasticity);
				setInertia = false;
			}
		}

		// Inertia comes back only on frames where neither end bounces.
		if (setInertia) {
			GetComponent<ScrollRect> ().inertia = true;
		}
	}

	public void EndCacheNotifications ()
	{
		// endCaching gates Start and LateUpdate, and the guard keeps repeated calls from
		// scheduling a second removal. Invoke finds QuitarLoading by its name string, so renaming
		// that method stops the call.
		if (!endCaching) {
			endCaching = true;
			Invoke ("QuitarLoading", 0.15f);
		}
	}
		
	void QuitarLoading ()
	{
		if (loadingScreen != null) {
			loadingScreen.SetActive (false);
		}
	}

	void addObjectsInContainer (int amount) {
		GameObject notificationObject;
		int positionAdjust;

		objectsControllersArray = new NotificationController[amount];

		for (int i = 0; i < objectsControllersArray.Length; i++) {
			notificationObject = Instantiate (prefabObject, scrollContainer, false);
			notificationObject.name = "Notification_" + i;

			if (i == 0) {
				// With an even height the first item sits half a height below the origin, and each
				// later item one height below the previous one: height 100 and 3 items give -50,
				// -150 and -250.
				positionAdjust = (-baseObjectVerticalSize / 2) + (baseObjectVerticalSize * amount % 2);
			} else {
				positionAdjust = (int)objectsControllersArray [i - 1].getNotificationYPositionLocal () - baseObjectVerticalSize;
			}

			objectsControllersArray [i] = notificationObject.GetComponent<NotificationController> ();
			objectsControllersArray [i].SetNewLocalPositionY (positionAdjust);

			objectsInContainer++;
		}
	}

	void SetupContainerWithObjectsAmount (int amount) {
		ScrollRect scrollRect = gameObject.GetComponent<ScrollRect> ();

		if (amount < 5) {
			scrollRect.vertical = false;
			setBouncingOn = false;
		}

		resizeContainerToObjectsAmount (amount);
		addObjectsInContainer (amount);

		for (int i = 0; i < amount; i++) {
			// Sign 1 advances lastNotificationLoaded once per item, so after setup it equals
			// amount and the items hold notifications 1 to amount from the top down.
			LoadObjectWithNewData(1, objectsControllersArray[i]);
		}
	}
		
	/// <summary>
	/// Recycles a slot. Dragging up places it one height below the current bottom slot and makes
	/// the next slot the top; dragging down places it one height above the top slot and makes the
	/// previous slot the bottom. With 5 slots, recycling slot 4 upward makes slot 0 the top and
	/// slot 4 the bottom.
	/// </summary>
	void UpdateBoardersStatus (int notificationIndex) {
		float currentPositionAdjust;
		if (dragDirection == 1) {
			currentPositionAdjust = objectsControllersArray[lastNotificationArrayPosition].getNotificationYPositionLocal () - baseObjectVerticalSize;
			objectsControllersArray[notificationIndex].SetNewLocalPositionY(currentPositionAdjust);

			if (notificationIndex < objectsControllersArray.Length - 1) {
				firstNotificationArrayPosition = notificationIndex + 1;
			} else {
				firstNotificationArrayPosition = 0;
			}

			lastNotificationArrayPosition = notificationIndex;
		}

		if (dragDirection == -1) {
			currentPositionAdjust = objectsControllersArray [firstNotificationArrayPosition].getNotificationYPositionLocal () + baseObjectVerticalSize;
			objectsControllersArray[notificationIndex].SetNewLocalPositionY(currentPositionAdjust);

			if (notificationIndex > 0) {
				lastNotificationArrayPosition = notificationIndex - 1;
			} else {
				lastNotificationArrayPosition = objectsControllersArray.Length - 1;
			}

			firstNotificationArrayPosition = notificationIndex;
		}
	}

	/// <summary>
	/// Sign 1 advances the counter and loads that notification. Sign -1 steps the counter back and
	/// loads the new top, counter - objectsAmountLimit + 1: with limit 5 and counter 9, the counter
	/// becomes 8 and notification 4 is loaded. Out-of-range numbers leave the item as it was but
	/// still move the counter.
	/// </summary>
	void LoadObjectWithNewData (int sign, NotificationController notificationController) {
		NotificationData notification = null;

		if (sign == 1) {
			lastNotificationLoaded ++;
			if (lastNotificationLoaded <= NotificationManager.NotificationsAmount()) {
				notificationController.BeginLoading ();
				notification = NotificationManager.GetNotification (lastNotificationLoaded);
				notificationController.SetNotificationData (notification);
				notificationController.SetupNotification ();
			}
		}

		if (sign == -1) {
			lastNotificationLoaded--;
			if (lastNotificationLoaded > 0) {
				notificationController.BeginLoading ();
				notification = NotificationManager.GetNotification (lastNotificationLoaded - objectsAmountLimit + 1);
				notificationController.SetNotificationData (notification);
				notificationController.SetupNotification ();
			}
		}

	}

	void RenovateNotificationObject() {
		// Dragging up recycles slots whose global y is above upperBoundary until the last
		// notification is loaded; dragging down recycles slots below lowerBoundary while the top
		// of the window is past notification 1.
		if (dragDirection == 1 && !NotificationManager.IsLastNotification (lastNotificationLoaded)) {
			for (int i = 0; i < objectsControllersArray.Length; i++) {
				if (upperBoundary.position.y < objectsControllersArray [i].getNotificationYPositionGlobal ()) {
					for (int j = 0; j < objectsControllersArray.Length; j++) {
						if (upperBoundary.position.y < objectsControllersArray [j].getNotificationYPositionGlobal ()) {
							UpdateBoardersStatus (j);
							LoadObjectWithNewData (dragDirection, objectsControllersArray [j]);
						}
					}
				}
			}
		}

		if (dragDirection == -1 && lastNotificationLoaded > objectsControllersArray.Length) {
			for (int i = objectsControllersArray.Length - 1; i > -1; i--) {
				if (lowerBoundary.position.y > objectsControllersArray [i].getNotificationYPositionGlobal ()) {
					for (int j = objectsControllersArray.Length - 1; j > -1; j--) {
						if (lowerBoundary.position.y > objectsControllersArray [j].getNotificationYPositionGlobal ()) {
							UpdateBoardersStatus (j);
							LoadObjectWithNewData (dragDirection, objectsControllersArray [j]);
						}
					}
				}
			}
		}
	}
		
	public IEnumerator Start () {
		// The coroutine resumes only once EndCacheNotifications has set endCaching.
		NotificationManager.CacheAllNotifications ();

		yield return new WaitUntil (() => endCaching);
		// The item height is read from the prefab and truncated to int; all placement math uses
		// it.
		baseObjectVerticalSize = (int)prefabObject.GetComponent<RectTransform>().sizeDelta.y;
		lastNotificationLoaded = 0;

		// With 3 notifications and a limit of 8, the pool holds 3 items.
		if (NotificationManager.NotificationsAmount () < objectsAmountLimit) {
			SetupContainerWithObjectsAmount (NotificationManager.NotificationsAmount ());
		} else {
			SetupContainerWithObjectsAmount (objectsAmountLimit);
		}

		firstNotificationArrayPosition = 0;
		lastNotificationArrayPosition = objectsControllersArray.Length - 1;
		previousYPosition = scrollContainer.position.y;
	}

	/// <summary>
	/// Clears endCaching on a scene load, which idles LateUpdate and lets a later
	/// EndCacheNotifications schedule the removal again.
	/// </summary>
	void OnLevelWasLoaded (int level) {
		endCaching = false;
	}

	// Update is called once per frame
	void LateUpdate () {
		if (!endCaching || objectsControllersArray == null) {
			return;
		}

		UpdateDragDirection();

		// Bounce checks run only near an end of the list, the two cases CheckBounds handles.
		if (NotificationManager.IsLastNotification (lastNotificationLoaded) || lastNotificationLoaded <= objectsAmountLimit) {
			if (setBouncingOn) {
				CheckBounds ();
			}
		}

		// Recycling happens only with a full pool, which needs at least objectsAmountLimit
		// notifications.
		if (objectsInContainer == objectsAmountLimit) {
			if (lastNotificationLoaded > 0 && lastNotificationLoaded <= NotificationManager.NotificationsAmount ()) {
				RenovateNotificationObject ();
			} else {
				// A counter that drifted outside 1 to NotificationsAmount is clamped so the window
				// stays inside the list: at least objectsAmountLimit, so the top is notification 1
				// or later, and at most the total.
				if (dragDirection == 1 && lastNotificationLoaded > NotificationManager.NotificationsAmount ()) {
					lastNotificationLoaded = NotificationManager.NotificationsAmount ();
				} else if (dragDirection == -1 && lastNotificationLoaded - objectsAmountLimit + 1 < 1) {
					lastNotificationLoaded = objectsAmountLimit;
				}

				if (lastNotificationLoaded - objectsAmountLimit + 1 < 1) {
					lastNotificationLoaded = objectsAmountLimit;
				} else if (lastNotificationLoaded > NotificationManager.NotificationsAmount ()) {
					lastNotificationLoaded = NotificationManager.NotificationsAmount ();
				}

				RenovateNotificationObject ();
			}
		}
	}

	void OnDestroy ()
	{
		NotificationManager.MarkAllAsRead ();
	}

}
