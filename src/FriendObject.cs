/*
 * Data holder for a friend's profile and achievements, plus a coroutine that downloads the profile
 * image. SetupFriendImage calls LoadFriendImage, waits until the callback sets transactionEnded,
 * and stops once the result is "ok"; LoadFriendImage resets both transaction fields before each
 * request so a stale result is not read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendObject {
	public int id;
	public string name;
	public string gender;
	public string imageLink;
	public Sprite image;
	public string email;
	public Dictionary<ProgressDataManager.AchievementsType, ProgressDataManager.Achievement> achievements;
	public int progressPoints;
	public ProgressDataManager.Rank rank;
	public int levelNumber;
	public int nextBound;
	private bool transactionEnded;
	private string transactionResult;

	
	public int GetChallengesWon(){

		int challengesWon;
		ProgressDataManager.Achievement achievement;
		// A missing CHALLENGES_WON entry counts as zero.
		if(achievements.TryGetValue(ProgressDataManager.AchievementsType.CHALLENGES_WON, out achievement)){
			challengesWon = achievement.value;
		}else{
			challengesWon = 0;
		}

		return challengesWon;
	}

	public IEnumerator SetupFriendImage() {
		bool done = false;
		// Failed downloads are requested again with no limit or delay until one returns "ok".
		while(!done) {
			LoadFriendImage ();

			yield return new WaitUntil (() => transactionEnded);

			if (!string.IsNullOrEmpty (transactionResult)) {
				if (transactionResult == "ok") {
					done = true;
				} else {
					done = false;
				}
			}
		}
	}
	public void LoadFriendImage(){
		transactionEnded = false;
		transactionResult = null;
		Request.DoOnServerWithCache(imageLink , CallbackGetStickerImage, 96);
	}
	void CallbackGetStickerImage(WWW www){
		if(string.IsNullOrEmpty(www.error)){
			// Builds a sprite that covers the whole texture and has a centered pivot.
			image = Sprite.Create(www.texture,new Rect(0,0,www.texture.width, www.texture.height),new Vector2(.5f,.5f));
			transactionResult = "ok";
		}else{
			transactionResult = www.error;
		}
		transactionEnded = true;
	}
}
