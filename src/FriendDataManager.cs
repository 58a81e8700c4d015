/*
 * Keeps the user's friend list and per-friend sticker lists in one persistent component, and wraps
 * the server calls that fill them or act on them. Each request method sends through
 * Request.DoOnServer and returns at once. Its static callback parses the reply, stores results in
 * instance fields or the shared response string, then sets ready. The coroutine wrappers reset
 * ready and response, start the request, wait for ready, then pick one of the caller's callbacks
 * by the response text. InitialLoad must finish before any friend or sticker accessor runs,
 * because it fills the friend array and creates the sticker dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;

public class FriendDataManager : MonoBehaviour
{
	static FriendDataManager instance;

	FriendObject[] userFriendsObject;
	/// <summary>
	/// Sticker lists keyed by friend id; each sticker callback replaces its friend's entry, with an
	/// empty array when nothing came back.
	/// </summary>
	Dictionary<int, FriendSticker[]> friendStickers;

	/// <summary>
	/// Counts friends whose sticker request ended in a 412 carrying
	/// error.todasReservadasParaDesafios; FriendStickers compares the cache size plus this count
	/// with the friend count.
	/// </summary>
	int friendsWithAllStickersReserved = 0;

	#region Service Control Values

	/// <summary>
	/// ready and response form one handshake shared by every request, so only one awaited request
	/// should be in flight at a time; a second one resets both before the first reply is read.
	/// </summary>
	static bool ready = false;
	static string response = "";

	#endregion

	static int friendLoadId;
	static int friendStickerImageLoadId;

	/// <summary>
	/// Runs before the first use of any static member, so instance exists before any coroutine
	/// needs it; DontDestroyOnLoad keeps it across scene loads.
	/// </summary>
	static FriendDataManager ()
	{
		GameObject go = new GameObject("FriendDataManager");
		instance = (go.GetComponent<FriendDataManager>() ?? go.AddComponent<FriendDataManager>());
		DontDestroyOnLoad(instance);
	}

	/// <summary>
	/// Waits for the friends request, then starts an empty sticker cache; callback runs even when
	/// the request failed, and then userFriendsObject is left empty.
	/// </summary>
	public static IEnumerator InitialLoad(System.Action callback)
	{
		ready = false;
		response = string.Empty;

		GetUserFriends();

		yield return new WaitUntil(() => ready);

		// Created only here, after the friends reply, so FriendStickers and the sticker callbacks
		// need InitialLoad to have finished.
		instance.friendStickers = new Dictionary<int, FriendSticker[]>();

		callback();
	}

	public static void RequestFriendsStickers()
	{
		if(instance.friendStickers.Count != instance.userFriendsObject.Length)
		{
			for(int i = 0; i < instance.userFriendsObject.Length; i++)
			{
				friendLoadId = instance.userFriendsObject[i].id;
			}
		}
	}

	int index = 0;

	/// <summary>
	/// Loads one friend image per frame: each run loads userFriendsObject[index], waits for end of
	/// frame, advances index and starts itself again while friends remain. With three friends the
	/// runs load indexes 0, 1 and 2, then index reaches 3 and is reset to 0; with none, nothing
	/// loads and index returns to 0.
	/// </summary>
	public IEnumerator DoQueue()
	{
		if (instance.userFriendsObject.Length > 0) 
		{
			userFriendsObject[index].LoadFriendImage ();
		}

		yield return new WaitForEndOfFrame();

		index++;

		if(instance.userFriendsObject.Length - 1 >= index)
		{
			StartCoroutine("DoQueue");		
		}
		else
		{
			StopCoroutine(DoQueue());
			index = 0;
		}
	}

	public static IEnumerator InviteFriend(string mail, System.Action callbackOk, System.Action callbackAlreadyInvited, System.Action callbackError, System.Action callbackUsuarioExistente, Button sendButton)
	{
		ready = false;
		response = string.Empty;

		InviteUser(mail);

		// Released by CallbackInviteUser, which sets response to resultCode on success or to the
		// errorCode of a 412. It leaves response empty on other errors, and that case falls to
		// callbackError.
		yield return new WaitUntil(() => ready);

		if(response == "invite.sent")
		{
			callbackOk();
			ProgressDataManager.CheckForAchievementsUpdate();
		}
		else if(response == "invite.alreadyInvited")
		{
			callbackAlreadyInvited();
		} 
		else if(response.CompareTo("invite.existing") == 0)
		{
			callbackUsuarioExistente ();
		}
		else
		{
			callbackError();
		}

		// Runs after every outcome, so the button comes back and the loader closes whichever
		// callback ran.
		sendButton.interactable = true;

		Loader.DestroyLoader();
	}

	public static IEnumerator ChallengeFriend(int friendId, int stickerId, System.Action callbackOk, System.Action callbackWrongRequest, System.Action callbackWrong)
	{
		ready = false;
		response = string.Empty;

		// Resolves to the two-int overload, which sends the request; this overload only waits and
		// dispatches.
		ChallengeFriend(friendId, stickerId);

		yield return new WaitUntil(() => ready);

		// CallbackChallengeFriend sets OK on success, the errorCode on a 412, or desafios.unknown
		// otherwise, which lands in callbackWrong.
		if(response == "OK")
		{
			callbackOk();
		}
		else if(response == "desafios.desafioYaIniciado")
		{
			callbackWrongRequest ();
		}
		else
		{
			callbackWrong();
		}
	}

	public static IEnumerator SwapWithFriend(int friendId, int stickerId, System.Action callbackOk, System.Action callbackWrongRequest,  System.Action callbackWrong)
	{
		ready = false;
		response = string.Empty;

		SwapWithFriend(friendId, stickerId);

		yield return new WaitUntil(() => ready);

		if(response == "OK")
		{
			callbackOk();
		}
		else if(response == "desafios.desafioYaIniciado")
		{
			callbackWrongRequest ();
		}
		else
		{
			callbackWrong();
		}
	}

	public static int GetFriendsAmount()
	{
		return instance.userFriendsObject.Length;
	}

	static int actualIndexPosition;
	/// <summary>
	/// Cursor shared with GetPreviousFriend. It starts at 0, so the first call returns index 1, and
	/// past the last friend it wraps to 0: with three friends, 2 becomes 0. Needs at least one
	/// friend.
	/// </summary>
	public static FriendObject GetNextFriend()
	{
		if(actualIndexPosition < instance.userFriendsObject.Length - 1)
		{
			actualIndexPosition++;
		}
		else
		{
			actualIndexPosition = 0;
		}

		return instance.userFriendsObject[actualIndexPosition];
	}

	/// <summary>
	/// Wraps the other way: from 0 it moves to the last index, so with three friends 0 becomes 2.
	/// </summary>
	public static FriendObject GetPreviousFriend()
	{
		if(actualIndexPosition > 0)
		{
			actualIndexPosition--;
		}
		else
		{
			actualIndexPosition = instance.userFriendsObject.Length - 1;
		}

		return instance.userFriendsObject[actualIndexPosition];
	}


	/// <summary>
	/// When friendId has no entry and the cached count plus the reserved count equals the friend
	/// count, an empty entry is added and the reserved count drops by one. Example: five friends,
	/// three cached and two reserved gives 3 + 2 == 5, so the friend gets an empty array and the
	/// count becomes 1. SetupStickerImage is then called on each cached sticker.
	/// </summary>
	public static FriendSticker[] FriendStickers(int friendId)
	{
		if(!instance.friendStickers.ContainsKey(friendId) && instance.friendStickers.Count + instance.friendsWithAllStickersReserved == instance.userFriendsObject.Length)
		{
			instance.friendStickers.Add(friendId, new FriendSticker[0]);
			instance.friendsWithAllStickersReserved--;
		}

		for(int i = 0; i < instance.friendStickers[friendId].Length; i++)
		{
			instance.friendStickers[friendId][i].SetupStickerImage();
		}
			
		return instance.friendStickers[friendId];
	}		

	/// <summary>
	/// Rebuilds the friend's array without stickerId and puts it in the cache. The new array is one
	/// shorter, so stickerId must occur exactly once in that friend's list.
	/// </summary>
	static void RemoveChoosenSticker(int friendId, int stickerId)
	{
		FriendSticker[] newFriendStickers = new FriendSticker[instance.friendStickers[friendId].Length - 1];

		int index = 0;
		for(int i = 0; i < instance.friendStickers[friendId].Length; i++)
		{
			if(instance.friendStickers[friendId][i].id != stickerId)
			{
				newFriendStickers[index] = instance.friendStickers[friendId][i];
				index++;
			}
		}

		instance.friendStickers.Remove(friendId);
		instance.friendStickers.Add(friendId, newFriendStickers);
	}

	//Get User Friends

	static void GetUserFriends()
	{
		Request.SetHeader("Content-Type", string.Empty);
		Request.DoOnServer("api/v1/user/fetchMyFriends", true, CallbackGetUserFriends);
	}

	/// <summary>
	/// Reads a top-level array of friends, converting each entry's logros fields through
	/// ProgressDataManager. On any error the list becomes an empty array, so GetFriendsAmount
	/// returns 0.
	/// </summary>
	static void CallbackGetUserFriends(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			JSONNode userFriends = SimpleJSON.JSONNode.Parse(www.text);
			var friendList = new List<FriendObject>();

			for (int i = 0; i < userFriends.Count; i++)
			{
				FriendObject f = new FriendObject();
				f.id = userFriends[i]["id"].AsInt;
				f.name = userFriends[i]["username"].Value;
				f.gender = userFriends[i]["gender"].Value;
				f.imageLink = userFriends[i]["image"].Value;
				f.email = userFriends[i]["email"].Value;

				f.achievements = ProgressDataManager.GetAchievementsFromJsonNode(userFriends[i]["logros"]["logros"]);
				f.progressPoints = userFriends [i] ["logros"] ["puntos"].AsInt;
				f.rank = ProgressDataManager.GetRankFromString(userFriends [i] ["logros"] ["nivel"].Value);
				f.levelNumber = userFriends [i] ["logros"] ["nivel_numero"].AsInt;
				f.nextBound = userFriends [i] ["logros"] ["next_bound"].AsInt;

				friendList.Add(f);

			}
			instance.userFriendsObject = friendList.ToArray();
		} 
		else 
		{
			Debug.LogError(www.error);
			instance.userFriendsObject = new FriendObject[0];
		}

		// Image loading starts whether or not the request succeeded, before ready lets InitialLoad
		// continue.
		instance.StartCoroutine ("DoQueue");

		ready = true;
	}

	/// <summary>
	/// desafio picks the endpoint and the callback. With true, the reply carries user_id and the
	/// callback ends in SetChallenge; with false, the callback gets id through the lambda and ends
	/// in SetSwap. Both callbacks close the loader shown here.
	/// </summary>
	public static void GetFriendStickers(int id, bool desafio)
	{
		Request.SetHeader("Content-Type", string.Empty);
		if (desafio) {
			Request.DoOnServer ("api/v1/figuritas/figuritas_para_desafiar/" + id, true, CallbackGetFriendStickersDesafios);	
		} else {
			Request.DoOnServer("api/v1/intercambios/figuritas_usuario_faltantes/" + id, true, www => CallbackGetFriendStickersIntercambios(www, id));
		}
		Loader.InstanceLoader();
	}

	/// <summary>
	/// Expects an object with a figuritas array and user_id. Stickers go to PrepareStickers before
	/// the cache is updated, then the panel is set to challenge mode, built and shown. The panel
	/// steps run only on success, while the loader closes on every path.
	/// </summary>
	static void CallbackGetFriendStickersDesafios(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			JSONNode stickers = SimpleJSON.JSONNode.Parse(www.text);
			var stickerList = new List<FriendSticker>();
			if (stickers.Count != 0) 
			{
				for (int i = 0; i < stickers ["figuritas"].Count; i++) 
				{
					FriendSticker s = new FriendSticker ();
					s.id = stickers ["figuritas"] [i] ["id"].AsInt;
					s.number = stickers ["figuritas"] [i] ["number"].AsInt;
					s.likesAmount = stickers ["figuritas"] [i] ["likes"].AsInt;
					s.commentsAmount = stickers ["figuritas"] [i] ["comments"].AsInt;
					s.imageLink = stickers ["figuritas"] [i] ["image"].Value;
					s.probability = stickers["figuritas"][i]["probability"].AsInt;
					stickerList.Add (s);

				}
				var panelController = FindObjectOfType<FriendsPanelController>();
				panelController.PrepareStickers(stickerList.ToArray());
			}
			// Either way the friend's entry is replaced, with an empty array when no stickers came
			// back, so a repeat request keeps no earlier stickers.
			if(stickerList.Count != 0)
			{
				if(!instance.friendStickers.ContainsKey(stickers["user_id"].AsInt))
				{
					instance.friendStickers.Add(stickers["user_id"].AsInt, stickerList.ToArray());
				}
				else
				{
					instance.friendStickers[stickers["user_id"].AsInt] = stickerList.ToArray();
				}	
			}
			else
			{
				if(!instance.friendStickers.ContainsKey(stickers["user_id"].AsInt))
				{
					instance.friendStickers.Add(stickers["user_id"].AsInt, new FriendSticker[0]);
				}
				else
				{
					instance.friendStickers[stickers["user_id"].AsInt] = new FriendSticker[0];
				}
			}

			FindObjectOfType<FriendsPanelController>().SetChallenge();
			FindObjectOfType<FriendsPanelController>().PrepareStickerScene();
			FindObjectOfType<FriendsPanelController>().ShowStickerPanel();
		}
		else if(www.error.Contains("412"))
		{
			JSONNode error = SimpleJSON.JSONNode.Parse(www.text);

			if(error["exception"]["errorCode"].Value == "error.todasReservadasParaDesafios")
			{
				instance.friendsWithAllStickersReserved++;
			}
			else
			{
				Debug.Log("Falle por una escepcion que espero no sea critica\nel error fue:\n" + error["exception"]["errorCode"].Value);
				instance.friendStickers[error["user_id"].AsInt] = new FriendSticker[0];
			}
		}
		else 
		{
			Debug.Log("Fallo");
			Debug.LogError(www.error);
		}

		Loader.DestroyLoader();
	}

	/// <summary>
	/// The swap response is an array with no owner field, so the stickers are cached under the
	/// friend id that was asked for.
	/// </summary>
	static void CallbackGetFriendStickersIntercambios(WWW www, int friendId)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			JSONNode stickers = SimpleJSON.JSONNode.Parse(www.text);
			var stickerList = new List<FriendSticker>();
			if (stickers.Count != 0) 
			{
				for (int i = 0; i < stickers.Count; i++) 
				{
					FriendSticker s = new FriendSticker ();
					s.id = stickers[i] ["id"].AsInt;
					s.number = stickers[i] ["number"].AsInt;
					s.likesAmount = stickers[i] ["likes"].AsInt;
					s.commentsAmount = stickers[i] ["comments"].AsInt;
					s.imageLink = stickers[i] ["image"].Value;
					s.probability = stickers[i]["probability"].AsInt;
					stickerList.Add (s);
				}
				var panelController = FindObjectOfType<FriendsPanelController>();
				panelController.PrepareStickers(stickerList.ToArray());
			}

			if(stickerList.Count != 0)
			{
				if(!instance.friendStickers.ContainsKey(friendId))
				{
					instance.friendStickers.Add(friendId, stickerList.ToArray());
				}
				else
				{
					instance.friendStickers[friendId] = stickerList.ToArray();
				}	
			}
			else
			{
				if(!instance.friendStickers.ContainsKey(friendId))
				{
					instance.friendStickers.Add(friendId, new FriendSticker[0]);
				}
				else
				{
					instance.friendStickers[friendId] = new FriendSticker[0];
				}	
			}
		}
		else if(www.error.Contains("412"))
		{
			JSONNode error = SimpleJSON.JSONNode.Parse(www.text);

			if(error["exception"]["errorCode"].Value == "error.todasReservadasParaDesafios")
			{
				instance.friendsWithAllStickersReserved++;
			}
			else
			{
				Debug.Log("Falle por una escepcion que espero no sea critica\nel error fue:\n" + error["exception"]["errorCode"].Value);
				instance.friendStickers[error["user_id"].AsInt] = new FriendSticker[0];
			}
		}
		else 
		{
			Debug.Log("Fallo");
			Debug.LogError(www.error);
		}

		// Unlike the challenge callback, this one sets swap mode and shows the panel on every
		// path, errors included.
		Loader.DestroyLoader ();

		FindObjectOfType<FriendsPanelController>().SetSwap();
		FindObjectOfType<FriendsPanelController>().PrepareStickerScene();
		FindObjectOfType<FriendsPanelController>().ShowIntercambiosStickerPanel();
	}

	//Invite User by email
	static void InviteUser(string email)
	{
		WWWForm form = new WWWForm();
		form.AddField("email", email);

		Request.DoOnServer("api/v1/user/invitar", true, form, CallbackInviteUser);
	}

	static void CallbackInviteUser(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			JSONNode body = SimpleJSON.JSONNode.Parse(www.text);
			response = body["resultCode"];
			ProgressDataManager.CheckForAchievementsUpdate ();
		} 
		else if (www.error.Contains("412"))
		{
			JSONNode body = SimpleJSON.JSONNode.Parse(www.text);
			response = body["exception"]["errorCode"].Value;
		}
		else 
		{
			Debug.LogError(www.error);
		}

		ready = true;
	}

	//Challenge friend

	static void ChallengeFriend(int friendId, int stickerId)
	{
		GoogleAnalyticsV4.instance.LogEvent("Desafios", "Desafio_Generado_CirculoAmigos", "Cuando se envia un desafio desde circulo de amigos", 0);
		WWWForm form = new WWWForm();
		form.AddField("desafiado", friendId);
		form.AddField("figurita", stickerId);
		Request.SetHeader("Content-Type", "application/x-www-form-urlencoded");
		Request.DoOnServer("api/v1/desafios/iniciar", true, form, CallbackChallengeFriend);
	}

	static void CallbackChallengeFriend(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			response = "OK";
		}
		else
		{
			if(www.error.Contains("412"))
			{
				JSONNode body = SimpleJSON.JSONNode.Parse(www.text);
				response = body["exception"]["errorCode"].Value;
			}
			else
			{
				Debug.LogError(www.error);
				response = "desafios.unknown";
			}
		}

		ready = true;
	}

	//Swap with friend

	static void SwapWithFriend(int friendId, int stickerId)
	{
		WWWForm form = new WWWForm();
		form.AddField("solicitado", friendId);
		form.AddField("figurita", stickerId);
		Request.SetHeader("Content-Type", "application/x-www-form-urlencoded");
		Request.DoOnServer("api/v1/intercambios/proponer", true, form, CallbackSwapWithFriend);
	}

	static void CallbackSwapWithFriend(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			response = "OK";
		}
		else
		{
			if(www.error.Contains("412"))
			{
				JSONNode body = SimpleJSON.JSONNode.Parse(www.text);
				response = body["exception"]["errorCode"].Value;
			}
			else
			{
				Debug.LogError(www.error);
				response = "desafios.unknown";
			}
		}

		ready = true;
	}
}
