/*
 * Drives a horizontal snap carousel of friend displays from FriendDataManager's shared friend
 * cursor. Start fills each display by advancing the cursor, and each snap refills one display
 * forward or backward. Every frame, the display nearest this object's x position becomes the
 * selected friend, whose rank and challenges won are shown.
 */
using UnityEngine;

public class FriendSelectorController : MonoBehaviour 
{
	public FriendController[] friendsShower;
	public HorizontalScrollSnap scrollSnapController;

	int lastCloserItemIndex = 0;

	public FriendsSelectorPanelController panelController;

	bool desafio = false;

	public void UpdateFriendShower(int friendsShowerIndex, int directionSnaped)
	{
		// Only 1 and -1 change a display; any other direction is ignored.
		switch(directionSnaped)
		{
		case 1:
			friendsShower[friendsShowerIndex].SetFriend(FriendDataManager.GetNextFriend());
			break;
		case -1:
			friendsShower[friendsShowerIndex].SetFriend(FriendDataManager.GetPreviousFriend());
			break;
		}
	}

	public void ShowOptionsOnFriend(int index)
	{
		// Stickers are looked up only when the tapped display is the centred one.
		if(lastCloserItemIndex == index)
		{
			panelController.FindFriendStickers(friendsShower[index].GetFriendObject());
		}

		panelController.ShowFriendOptionsButtons ();
	}

	public void SetTypeByUIButton(bool isDesafio)
	{
		desafio = isDesafio;
	}

	void SetFriendsShower()
	{
		for(int i = 0; i < friendsShower.Length; i++)
		{
			friendsShower[i].SetFriend(FriendDataManager.GetNextFriend());
		}
	}

	void UpdateFriendData()
	{
		int closestIndex = 0;

		for(int i = 0; i < friendsShower.Length; i++)
		{
			// Strict less-than keeps the lower index on ties.
			if(Mathf.Abs(gameObject.transform.position.x - friendsShower[i].transform.position.x) < Mathf.Abs(gameObject.transform.position.x - friendsShower[closestIndex].transform.position.x))
			{
				closestIndex = i;
			}
		}

		if(closestIndex != lastCloserItemIndex)
		{
			panelController.FriendDeselected ();
			panelController.ShowFriendRank(friendsShower[closestIndex].GetRank());
			panelController.ShowFriendsChallengesWon(friendsShower[closestIndex].GetChallengesWon());

			lastCloserItemIndex = closestIndex;
		}
	}

	void Start()
	{
		SetFriendsShower ();
		scrollSnapController.SetCallbackWhenSnap (UpdateFriendShower);
	}

	void Update()
	{
		UpdateFriendData ();
	}
}
