/*
 * Fetches the level table, the user's achievement counts with their points and rank, and the
 * achievement targets from the server, and serves them through static getters. InitialLoad runs
 * the three requests one after another: it clears the shared static ready flag before each request
 * and waits until the callback sets it. Later refreshes through UpdateProgressManager or
 * CheckForAchievementsUpdate refetch only achievements. That callback merges the new counts into
 * the stored ones, flags what changed and restarts any LevelProgressController so it redraws.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using SimpleJSON;

//Nueva interfaz de logros y niveles

public class ProgressDataManager : MonoBehaviour {

	private static ProgressDataManager instance;

	/// <summary>
	/// BASIC starts at 1, so a rank's value is its level number; the level table is indexed by that
	/// value minus one.
	/// </summary>
	public enum Rank {BASIC = 1, BRONZE, SILVER, GOLD, LUNA }
	public enum AchievementsType {CHALLENGES_WON, TRIVIAS_WON, FRIENDS_INVITED, CONSECUTIVES_DAYS, SWAPS_MADE, CHALLENGES_STARTED, OPEN_PACKAGES, STICKERS_STICKED}

	/// <summary>
	/// One row of the level table, holding the point range of a rank as parsed from server text.
	/// </summary>
	private class ProgressLevel {
		public Rank levelName;
		public int min;
		public int max;
	}
		
	private ProgressLevel[] level;

	/// <summary>
	/// value is the user's current count; achievementsObjectives holds the three tier targets;
	/// changed is set when the latest fetch brought a different value.
	/// </summary>
	public class Achievement {
		public AchievementsType achievementType;
		public string title;
		public int value;
		public int[] achievementsObjectives;
		public bool changed;
	}

	private Dictionary<AchievementsType, Achievement> userAchievements;

	private int userPoints;
	private string userLevelName;

	private static bool ready;

	/// <summary>
	/// Cursor for stepping through achievements, holding an AchievementsType value as an int.
	/// </summary>
	private static int achievementIndex;

	private static Dictionary<string, int> storesAppears;
	private static Dictionary<string, int> storesDisappears;

	/// <summary>
	/// Runs on first use of the type, so instance is set before any static member reads it.
	/// </summary>
	static ProgressDataManager() {
		Create ();
	}

	// Se crea de nuevo al cargar si LogOut lo destruyo (lleva el tag DontDestroyTag).
	static void Create () {
		GameObject managerObject = new GameObject ("ProgressDataManager");
		instance = managerObject.GetComponent<ProgressDataManager>() ?? managerObject.AddComponent<ProgressDataManager>();
		instance.tag = "DontDestroyTag";
		// Keeps the manager and its cached data across scene loads.
		DontDestroyOnLoad(instance);
	}

	public static ProgressDataManager Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// Static code cannot start coroutines, so refreshes go through this instance; callbackUpdated
	/// runs once the achievements request has completed.
	/// </summary>
	public void UpdateProgressManager(System.Action callbackUpdated) {
		StartCoroutine (Update(callbackUpdated));
	}

	public static IEnumerator InitialLoad (System.Action callback) {
		if (instance == null)
			Create ();
		// Starting from an empty dictionary makes the merge add every fetched type and mark it
		// changed.
		instance.userAchievements = new Dictionary<AchievementsType, Achievement>();

		ready = false;
		GetUsersLevels ();
		// WaitUntil re-checks ready each frame; each callback sets it after handling, also when
		// the request reported an error, so the chain moves on.
		yield return new WaitUntil (() => ready);

		ready = false;
		GetUserAchievements ();
		yield return new WaitUntil (() => ready);

		ready = false;
		// Targets load last because they are attached to achievements already stored in
		// userAchievements.
		GetAchievementsObjectives ();
		yield return new WaitUntil (() => ready);

		callback ();
	}

	public static int GetLevelMinCap (Rank playersRank) {
		// The table is indexed by position in the server's list, not by levelName, so the server
		// must list levels in rank order; GOLD (4) reads level[3].
		return instance.level [(int)playersRank - 1].min;
	}

	public static int GetLevelMaxCap (Rank playersRank) {
		return instance.level [(int)playersRank - 1].max;
	}

	public static Rank GetNextRank (Rank playersRank) {
		// Enum arithmetic: BRONZE (2) + 1 gives SILVER (3).
		return playersRank + 1;
	}

	public static Achievement GetUserAchievement (AchievementsType achievementRequested) {
		// The dictionary indexer throws KeyNotFoundException for a type missing from the last
		// fetch.
		return instance.userAchievements [achievementRequested];
	}

	public static Achievement GetUserNextAchievement () {
		// Steps through the achievement types the user has as a ring, wrapping after the last type
		// back to the first.
		do {
			// The eight types run 0 to 7 with no gaps, so Length - 1 is the highest value; from 7
			// the index wraps to 0.
			if (achievementIndex < Enum.GetValues (typeof(AchievementsType)).Length - 1) {
				achievementIndex ++;
			} else {
				achievementIndex = 0;
			}
		} while (instance.userAchievements.Count > 0 && !instance.userAchievements.ContainsKey ((AchievementsType)achievementIndex));
		return instance.userAchievements [(AchievementsType)achievementIndex];
	}

	/// <summary>
	/// Mirror of GetUserNextAchievement: steps down, wrapping from 0 to STICKERS_STICKED (7), and
	/// skips types the user lacks.
	/// </summary>
	public static Achievement GetUserPreviousAchievement () {
		do {
			if (achievementIndex > 0) {
				achievementIndex --;
			} else {
				achievementIndex = Enum.GetValues (typeof(AchievementsType)).Length - 1;
			}
		} while (instance.userAchievements.Count > 0 && !instance.userAchievements.ContainsKey ((AchievementsType)achievementIndex));
		return instance.userAchievements [(AchievementsType)achievementIndex];
	}

	public static int GetUserTotalPoints () {
		return instance.userPoints;
	}

	public static Rank GetUserTotalRank () {
		// Uses the level name stored by the last successful achievements fetch.
		return GetRankFromString (instance.userLevelName);
	}

	/// <summary>
	/// Starts the refetch without waiting for it; the callback later updates points and rank and
	/// restarts LevelProgressController.
	/// </summary>
	public static void CheckForAchievementsUpdate () {
		GetUserAchievements ();
	}

	public static Rank GetRankFromString (string rankStringValue) {
		// Case-insensitive match on the server's rank names; any unknown name falls back to BASIC.
		switch (rankStringValue.ToLower ()) {
		case "inicial":
			return Rank.BASIC;
		case "bronce":
			return Rank.BRONZE;
		case "plata":
			return Rank.SILVER;
		case "oro":
			return Rank.GOLD;
		case "luna":
			return Rank.LUNA;
		default:
			return Rank.BASIC;
		}
	}

	/// <summary>
	/// Maps an array of key and value objects to achievements by the exact key text, dropping
	/// unknown keys; an entry keyed "Trivias Ganadas" with value 12 becomes a TRIVIAS_WON
	/// achievement with value 12. A key repeated in the array makes Add throw ArgumentException.
	/// </summary>
	public static Dictionary<AchievementsType, Achievement> GetAchievementsFromJsonNode (JSONNode achievementJsonNode) {
		Dictionary<AchievementsType, Achievement> achievements = new Dictionary<AchievementsType, Achievement> ();
		Achievement achievement;

		for (int i = 0; i < achievementJsonNode.Count; i++) {
			switch (achievementJsonNode[i]["key"].Value) {
			case "Desafios Ganados":
				achievement = new Achievement ();
				achievement.achievementType = AchievementsType.CHALLENGES_WON;
				achievement.title = achievementJsonNode[i]["key"].Value;
				// SimpleJSON's AsInt gives 0 when the value is not numeric.
				achievement.value = achievementJsonNode [i] ["value"].AsInt;
				achievements.Add (AchievementsType.CHALLENGES_WON, achievement);
				break;
			case "Trivias Ganadas":
				achievement = new Achievement ();
				achievement.achievementType = AchievementsType.TRIVIAS_WON;
				achievement.title = achievementJsonNode[i]["key"].Value;
				achievement.value = achievementJsonNode [i] ["value"].AsInt;
				achievements.Add (AchievementsType.TRIVIAS_WON, achievement);
				break;
			case "Amigos Invitados":
				achievement = new Achievement ();
				achievement.achievementType = AchievementsType.FRIENDS_INVITED;
				achievement.title = achievementJsonNode[i]["key"].Value;
				achievement.value = achievementJsonNode [i] ["value"].AsInt;
				achievements.Add (AchievementsType.FRIENDS_INVITED, achievement);
				break;
			case "Dias Consecutivos":
				achievement = new Achievement ();
				achievement.achievementType = AchievementsType.CONSECUTIVES_DAYS;
				achievement.title = achievementJsonNode[i]["key"].Value;
				achievement.value = achievementJsonNode [i] ["value"].AsInt;
				achievements.Add (AchievementsType.CONSECUTIVES_DAYS, achievement);
				break;
			case "Intercambios Concretados":
				achievement = new Achievement ();
				achievement.achievementType = AchievementsType.SWAPS_MADE;
				achievement.title = achievementJsonNode[i]["key"].Value;
				achievement.value = achievementJsonNode [i] ["value"].AsInt;
				achievements.Add (AchievementsType.SWAPS_MADE, achievement);
				break;
			case "Paquetes abiertos":
				achievement = new Achievement ();
				achievement.achievementType = AchievementsType.OPEN_PACKAGES;
				achievement.title = achievementJsonNode[i]["key"].Value;
				achievement.value = achievementJsonNode [i] ["value"].AsInt;
				achievements.Add (AchievementsType.OPEN_PACKAGES, achievement);
				break;
			case "Desafios Enviados":
				achievement = new Achievement ();
				achievement.achievementType = AchievementsType.CHALLENGES_STARTED;
				achievement.title = achievementJsonNode[i]["key"].Value;
				achievement.value = achievementJsonNode [i] ["value"].AsInt;
				achievements.Add (AchievementsType.CHALLENGES_STARTED, achievement);
				break;
			case "Stickers pegados":
				achievement = new Achievement ();
				achievement.achievementType = AchievementsType.STICKERS_STICKED;
				achievement.title = achievementJsonNode[i]["key"].Value;
				achievement.value = achievementJsonNode [i] ["value"].AsInt;
				achievements.Add (AchievementsType.STICKERS_STICKED, achievement);
				break;
			default:
				break;
			}
		}
		return achievements;
	}

	/// <summary>
	/// Uses the same static ready flag as InitialLoad, so a refresh should not overlap the initial
	/// load.
	/// </summary>
	private static IEnumerator Update (System.Action callbackUpdated) {
		ready = false;
		GetUserAchievements ();
		yield return new WaitUntil (() => ready);
		callbackUpdated ();
	}

	private static void GetUsersLevels() {
		Request.SetHeader("Content-Type", string.Empty);
		Request.DoOnServer("api/v1/user/usersLevels", true, CallbackGetUsersLevels);
	}

	private static void CallbackGetUsersLevels(WWW www) {
		if (string.IsNullOrEmpty (www.error)) {
			JSONNode levelNode = JSONNode.Parse  (www.text);
			char[] delimiters = new char[]{':', '-'};
			string[] parts;
			// The table size follows the server's list. Each entry is split on ':' and '-' into
			// name, min and max, so "Bronce:100-250" gives BRONZE, 100, 250. On a failed request
			// the table is left as it was.
			instance.level = new ProgressLevel[levelNode.Count];
			for (int i = 0; i < levelNode.Count; i++) {
				parts = levelNode [i].Value.Split (delimiters);
				instance.level [i] = new ProgressLevel ();
				instance.level [i].levelName = GetRankFromString (parts [0]);
				instance.level [i].min = int.Parse (parts [1]);
				instance.level [i].max = int.Parse (parts [2]);
			}
		}
		ready = true;
	}

	private static void GetUserAchievements() {
		Request.SetHeader("Content-Type", string.Empty);
		Request.DoOnServer("api/v1/user/mis_logros", true, CallbackGetUserAchievements);
	}

	private static void CallbackGetUserAchievements(WWW www) {
		if (string.IsNullOrEmpty (www.error)) {
			JSONNode achievementsNode = JSONNode.Parse  (www.text);
			Dictionary<AchievementsType, Achievement> fetchedAchievements = GetAchievementsFromJsonNode (achievementsNode ["logros"]);
			for (int i = 0; i < Enum.GetValues (typeof(AchievementsType)).Length; i++) {
				// Every type is checked against the entries, which are mapped by their key.
				if (Enum.IsDefined (typeof(AchievementsType), i)) {
					AchievementsType newAchievementType = (AchievementsType)i;

					// Merge rules: a stored type whose count differs is replaced by the fetched
					// entry and marked changed, keeping the stored targets; an equal count clears
					// changed; a type found only in the fetch is added as changed; a stored type
					// missing from the fetch is left untouched.
					if (instance.userAchievements.ContainsKey (newAchievementType)) {
						if (fetchedAchievements.ContainsKey (newAchievementType)) {
							if (instance.userAchievements[newAchievementType].value != fetchedAchievements[newAchievementType].value) {
								// Fetched entries carry no targets, since only the objectives
								// request supplies them, so the stored targets are carried over
								// before the swap.
								fetchedAchievements [newAchievementType].achievementsObjectives = instance.userAchievements [newAchievementType].achievementsObjectives;
								instance.userAchievements.Remove (newAchievementType);
								instance.userAchievements.Add (newAchievementType, fetchedAchievements [newAchievementType]);
								instance.userAchievements [newAchievementType].changed = true;
							} else {
								instance.userAchievements [newAchievementType].changed = false;
							}
						}
					} else if (fetchedAchievements.ContainsKey (newAchievementType)) {
						instance.userAchievements.Add (newAchievementType, fetchedAchievements [newAchievementType]);
						instance.userAchievements [newAchievementType].changed = true;
					}

				} else {
					//el logro aun no está en la aplicación (esta listo del lado del server)
				}
			}

			// Resets the cursor to the last type, so the next GetUserNextAchievement wraps to 0
			// and moves forward to the first stored type.
			achievementIndex = Enum.GetValues (typeof(AchievementsType)).Length - 1;
			instance.userPoints = achievementsNode ["puntos"].AsInt;
			instance.userLevelName = achievementsNode ["nivel"].Value;

			// Re-running Start makes an open progress display re-read level, points and cap from
			// the values just stored.
			LevelProgressController levelProgress = GameObject.FindObjectOfType<LevelProgressController> ();
			if (levelProgress != null) {
				levelProgress.Start ();
			}
		}
		ready = true;
	}

	private static void GetAchievementsObjectives() {
		Request.SetHeader("Content-Type", string.Empty);
		Request.DoOnServer("api/v1/user/logrosLevels", true, CallbackGetAchievementsObjectives);
	}

	private static void CallbackGetAchievementsObjectives(WWW www) {
		if (string.IsNullOrEmpty (www.error)) {
			JSONNode levelNode = JSONNode.Parse  (www.text);
			char[] delimiters = new char[]{':'};
			string[] parts;
			// One array is shared by reference by all stored achievements, so every type gets the
			// same Bronce, Plata and Oro targets in that order. "Plata:50" sets slot 1 to 50;
			// other names are ignored, and a tier that is not sent stays 0.
			int[] objectives = new int[3];
			for (int i = 0; i < levelNode.Count; i++) {
				parts = levelNode [i].Value.Split (delimiters);

				if (parts [0] == "Bronce") {
					objectives [0] = int.Parse (parts [1]);
				} else if (parts [0] == "Plata") {
					objectives [1] = int.Parse (parts [1]);
				} else if (parts [0] == "Oro") {
					objectives [2] = int.Parse (parts [1]);
				}
			}

			Achievement achievement;
			for (int i = 0; i < Enum.GetValues (typeof(AchievementsType)).Length; i++) {
				if (instance.userAchievements.TryGetValue ((AchievementsType)i, out achievement)) {
					achievement.achievementsObjectives = objectives;
				} else {
					//logro inexistente o aun no descargado en el jugador
				}
			}
		}

		ready = true;
	}
}
