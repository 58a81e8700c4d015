/*
 * Shows the player's rank badge, level label and points toward the current level cap, and eases a
 * slider toward that fraction every frame. Start reads level, points and cap from
 * ProgressDataManager, so that data must be loaded first; ProgressDataManager also calls Start
 * again after each achievements fetch. updateProgressStatus adds earned points, spawns a star
 * effect, requests an achievements refetch and moves to the next rank when the cap is reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelProgressController : MonoBehaviour {

	ProgressDataManager.Rank level;
	public Sprite[] rankColor;
	public Image rank;
	public Text levelText, progressText;
	public Slider progressBar;
	public int force;
	public GameObject parentForAnim, starsPrefab;

	float progressObtained;
	float progressObjective = 100;

	private static LevelProgressController instance;

	public static LevelProgressController Instance {
		get {
			return instance;
		}
	}

	public void UpdateBadgeAndLevel () {
		
		levelText.text = "Nivel " + (int)level;
		// Rank values start at 1, so BASIC uses sprite 0; rankColor needs a sprite for every rank
		// value up to the highest.
		rank.sprite = rankColor [(int)level - 1];
	}

	public void UpdateProgressText () {
		
		progressText.text = "<color=#7a1453>" + (int)progressObtained + "</color>" + " <color=#b99a06>/ " + (int)progressObjective + "</color>" ;
	}

	void UpdateCapProgressAndLevel () {
		// Carries the overflow into the new level: 130 points against a cap of 100 leaves 30
		// toward the next cap.
		progressObtained -= progressObjective;
		level = ProgressDataManager.GetNextRank (level);
		progressObjective = ProgressDataManager.GetLevelMaxCap (level);
	}

	void UpdateStatusBar () {
		float progressFill = progressObtained / progressObjective;
		// Closes a fraction of the remaining gap each frame, scaled by force, instead of jumping
		// straight to the target.
		progressFill = Mathf.Lerp (progressBar.value, progressFill, Time.deltaTime * force);
		progressBar.value = progressFill;
	}

	public void updateProgressStatus(int progressPointsEarned) {

		parentForAnim.GetComponent<Animator> ().enabled = true;

		GameObject star = Instantiate (starsPrefab, parentForAnim.transform);
		star.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
		star.transform.SetAsFirstSibling ();

		ProgressDataManager.CheckForAchievementsUpdate ();

		progressObtained += progressPointsEarned;

		if (progressObtained >= progressObjective) {
			UpdateCapProgressAndLevel ();
			UpdateBadgeAndLevel ();
		}
		UpdateProgressText ();
	}

	void Awake () {
		instance = this;
	}

	public void Start () {
		if (User.userData.Count != 0) {
			level = ProgressDataManager.GetUserTotalRank ();
		} else {
			level = ProgressDataManager.Rank.BASIC;
		}
		progressObtained = ProgressDataManager.GetUserTotalPoints ();
		progressObjective = ProgressDataManager.GetLevelMaxCap (level);
		UpdateBadgeAndLevel ();
		UpdateProgressText ();
	}

	void Update () {
		if ((progressObtained / progressObjective) != progressBar.value) {
			UpdateStatusBar ();
		}
	}

}
