/*
 * UI entry for one FriendObject: SetFriend sets the name, and Update swaps in a new photo whenever
 * the friend's sprite differs from the one shown, with alpha and scale helpers for the surrounding
 * list.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendController : MonoBehaviour, IImageController {

	public Image friendFrame;
	public Image friendFoto;
	public Image friendFotoMask;
	public Sprite[] emptyAvatar;
	public Text friendName;
	private FriendObject friend;

	public void SetFriend(FriendObject f){
		friend = f;
		friendName.text = friend.name;
	}

	public FriendObject GetFriendObject(){
		return friend;
	}

	public int GetChallengesWon(){
		return friend.GetChallengesWon ();
	}

	public ProgressDataManager.Rank GetRank () {
		return friend.rank;
	}

	public void ChangeAlphaFromImage(float value){
		friendFrame.color = new Color (1,1,1, value);
		friendFoto.color = new Color (1,1,1, value);
		friendFoto.color = new Color (1,1,1, value);
		// Keeps the name's RGB and changes only its alpha.
		friendName.color = new Color (friendName.color.r,friendName.color.g,friendName.color.b, value);
	}
	public void ChangeSizeFromImage(float porcentage){
		this.gameObject.transform.localScale = Vector3.one * porcentage;
	}
	private void CanIPutImage(){
		// The downloaded sprite is used only when a link exists and a sprite was loaded; otherwise
		// gender F picks emptyAvatar[0] and any other value picks emptyAvatar[1].
		if(!string.IsNullOrEmpty (friend.imageLink) && friend.image != null){
			friendFoto.sprite = friend.image;
		}else{
			if(friend.gender == "F"){
				friendFoto.sprite = emptyAvatar [0];
			}else{
				friendFoto.sprite = emptyAvatar [1];
			}

		}

	}
	// Update is called once per frame
	void Update () {

		// SetFriend must run before the first Update, because friend is dereferenced here.
		if(friend.image != friendFoto.sprite){
			CanIPutImage();
		}

	}
}
