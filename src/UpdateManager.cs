/*
 * Handles a server update message. For each tipo key in the request set, it refreshes
 * NotificationManager and then ProgressDataManager, one after the other, and then queues the
 * message for the notification button. The static moduleUpdated flag is cleared before each
 * refresh and set by UpdateComplete, so the second refresh waits for the first. Messages build up
 * while no NotificationButtonController exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UpdateManager : MonoBehaviour {

	private static UpdateManager instance;
	private static bool moduleUpdated;
	private static List<string> messages;
	private static int points;
	private static List<int> credits;
	private static Dictionary<string, int> storesAppears;

	static UpdateManager () {
		Create ();
	}

	// Se crea de nuevo si el objeto se destruyo (LogOut destruye los DontDestroyTag).
	static void Create () {
		
		//Se crea el componente que se mantiene durante todo el juego
		var managerObject = NotificationManager.Instance.gameObject;
		// Attaches to NotificationManager's object, so that object must exist first; a component
		// already there is reused.
		instance = managerObject.GetComponent<UpdateManager>() != null ? managerObject.GetComponent<UpdateManager>() : managerObject.AddComponent<UpdateManager>();
		instance.tag = "DontDestroyTag";
		DontDestroyOnLoad(instance);
		messages = new List<string> ();
		points = 0;
	}

	public static UpdateManager Instance
	{
		get {
			if (instance == null)
				Create ();
			return instance;
		}
	}

	public void StartUpdate (string message, Dictionary<string, object> requests) {
		StartCoroutine (UpdateServices (message, requests));
	}

	public void UpdateComplete() {
		moduleUpdated = true;
	}

	public static void CheckForMissedPoints () {
		if (messages.Count != 0) {
			LevelProgressController.Instance.updateProgressStatus (points);
			points = 0;
		}
	}

	private static IEnumerator UpdateServices(string message, Dictionary<string, object> requests) {
		foreach (string key in requests.Keys) {
			if (key == "tipo") {
				// The switch has only a default case, so every tipo value takes the same path.
				switch (requests [key].ToString ()) {
				default:
					break;
				}

				moduleUpdated = false;
				NotificationManager.Instance.UpdateNotificationManager (Instance.UpdateComplete);
				yield return new WaitUntil (() => moduleUpdated);

				moduleUpdated = false;
				ProgressDataManager.Instance.UpdateProgressManager (Instance.UpdateComplete);
				yield return new WaitUntil (() => moduleUpdated);

				messages.Add (message);
				if (NotificationButtonController.Instance != null) {
					NotificationButtonController.Instance.SetNotificationsToShow (messages);
					messages = new List<string> ();
				}
			}
		}
	}
}
