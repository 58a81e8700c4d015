/*
 * Fills a fixed set of friend cards with users the server says can be challenged with the selected
 * sticker. Initialize reads the sticker id from the Canvas and requests the list one second later.
 * The callback stores the users in the static fetchedFriends, keyed by their position in the
 * response, and tells each card to load itself. A card's friendCardID indexes that dictionary.
 * CheckID chooses the next index not already on screen when the user pages right or left, and
 * SetInfo copies the indexed user onto a card. An unauthorized reply logs in again with the stored
 * credentials and resends the request.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FetchAmigosParaDesafiar : MonoBehaviour
{

	public List<AmigosADesafiar> amigos = new List<AmigosADesafiar>();
	public GameObject errorMsj;

	/// <summary>
	/// Card indexes as configured at Start; CleanFriends and ResetFriends restore them by position,
	/// so amigos must not change length after Start.
	/// </summary>
	private List<int> initialIDs = new List<int>();
	/// <summary>
	/// Static, so it is shared by every instance; keys run 0..Count-1 in server order.
	/// </summary>
	static public Dictionary<int, UsersData> fetchedFriends = new Dictionary<int, UsersData>();
	public string figuToUseId;
	public string friendToUseID;

	UserDataUIFill UIdata;

	public RawImage lvlIcon;
	public Text lvlTxt;

    public Transform content;
    Vector3 contentPos;


	/// <summary>
	/// The indexes must be captured before CleanFriends, which reads initialIDs[i] for every card.
	/// </summary>
	void Start () {
		for (int i = 0; i < amigos.Count; i++) {
			initialIDs.Add(amigos[i].friendCardID);
		}
		CleanFriends();
	}

	public void Initialize () {
		UIdata = GameObject.Find("Canvas").GetComponent<UserDataUIFill>();
		figuToUseId = GameObject.Find("Canvas").GetComponent<InterfaceActions>().selectedStickerID;
		// Delays the request by one second; UIdata must be set before SetInfo can download images.
		Invoke("AskForFriend",1);
	}

	public void CleanFriends () {
		fetchedFriends.Clear();
		for (int i = 0; i < amigos.Count; i++) {
			amigos[i].friendPick.GetComponent<RawImage>().texture = null;
			amigos[i].friendName.text = string.Empty;
			amigos[i].friendID = string.Empty;
			amigos[i].url = string.Empty;
			amigos[i].friendCardID = initialIDs[i];
		}
	}

	/// <summary>
	/// Puts the default avatar back, then SetInfo refills any card whose index is in
	/// fetchedFriends.
	/// </summary>
	public void ResetFriends () {
		for (int i = 0; i < amigos.Count; i++) {
			amigos[i].friendPick.GetComponent<RawImage>().texture = Resources.Load("avatar_usuario_m") as Texture;
			amigos[i].friendName.text = string.Empty;
			amigos[i].friendID = string.Empty;
			amigos[i].url = string.Empty;
			amigos[i].friendCardID = initialIDs[i];
			SetInfo(amigos[i]);
		}
	}

	void AskForFriend () {
		// Clearing fetchedFriends first is what lets the callback Add keys 0.. without
		// duplicate-key exceptions on a repeat request.
		CleanFriends();
		Request.DoOnServer("api/v1/figuritas/usuarios_desafio/"+figuToUseId,true,AskForFriendCallback);
		Loader.InstanceLoader();
	}

	void AskForFriendCallback (WWW www) {
		if(www.text.Contains("userunauthorized")){
			var userName = PlayerPrefs.GetString("user");
			var password = PlayerPrefs.GetString("pass");
			User.LogIn(userName, password);
			AskForFriend();
		}else{
			if(string.IsNullOrEmpty(www.error)){
				var dataObj = JsonUtility.FromJson<Users>(www.text);
				for (int i = 0; i < dataObj.users.Length; i++) {
					// Key i is the response position, e.g. users [A,B,C] become 0→A, 1→B, 2→C.
					fetchedFriends.Add(i,dataObj.users[i]);
				}
                if (dataObj.users.Length > 0)
                { //if there is data, it goes on a loop to fill the cards
                    for (int i = 0; i < amigos.Count; i++)
                    {
                        amigos[i].SendMessage("SendInfo");

                    }
                }
                else
                {
                    errorMsj.SetActive(true);
                    errorMsj.GetComponent<Text>().text = "Lo siento, no tienes amigos con ese sticker para desafiar";
                }
             
			}else{
				Desafios.SetError(www);
				Debug.LogError("Error en AskForFriendCallback: "+www.error);
			}
		}
		// Runs on every branch, including the unauthorized retry.
		Loader.DestroyLoader();
	}

	/// <summary>
	/// Example paging right with 5 users (max 4) and cards showing 3,4,0: the highest is 4, so 5
	/// wraps to 0. The wrap loop then meets the card holding 0 and moves to 1, which no card shows,
	/// so 1 is returned. Paging left mirrors this from the lowest index, wrapping below 0 to max.
	/// amigos must be non-empty, because current starts at amigos[0].
	/// </summary>
	public int CheckID (AmigosADesafiar aAI, bool side) { //en caso de elegir otro amigo, para no tener los mismos comentarios
		int newID = 0;
		AmigosADesafiar current = amigos[0];

		// Largest valid key; it is -1 when nothing was fetched.
		int max = fetchedFriends.Count - 1;
		if(side)
		{ //si es derecha
			for (int i = 0; i < amigos.Count; i++) {
				if(amigos[i].friendCardID > current.friendCardID){
					current = amigos[i];
				}
			}
			newID = current.friendCardID + 1;
			if(newID > max){
				newID = 0;
				for (int i = 0; i < amigos.Count; i++) {
					if(newID == amigos[i].friendCardID){
					newID = amigos[i].friendCardID + 1;
				}
			}
		}
		for (int i = 0; i < amigos.Count; i++) { //check ids of friends to fill
			if(newID == amigos[i].friendCardID){
				newID = amigos[i].friendCardID + 1;
			}
		}
	}else{ //if left
		for (int i = 0; i < amigos.Count; i++) {
			if(amigos[i].friendCardID < current.friendCardID){
				current = amigos[i];
			}
		}
		newID = current.friendCardID - 1;
		if(newID < 0){
			newID = max;
			for (int i = 0; i < amigos.Count; i++) {
				if(newID == amigos[i].friendCardID){
					newID = amigos[i].friendCardID - 1;
				}
			}
		}
		for (int i = 0; i < amigos.Count; i++) {
			if(newID == amigos[i].friendCardID){
				newID = amigos[i].friendCardID - 1;
			}
		}
	}
	return newID;
}

	public void SetInfo (AmigosADesafiar amigo) {//when asking for profile info, this is filled
		// Leaves the card untouched when there are fewer users than the index, e.g. two users and
		// card index 2.
		if(!fetchedFriends.ContainsKey(amigo.friendCardID)) return;
		amigo.friendName.text = fetchedFriends[amigo.friendCardID].username;
		amigo.friendID = fetchedFriends[amigo.friendCardID].id;
		amigo.url = fetchedFriends[amigo.friendCardID].image;
		amigo.gender = fetchedFriends[amigo.friendCardID].gender;
		amigo.lvl = fetchedFriends[amigo.friendCardID].logros.nivel;
		if(amigo.url != string.Empty){
			UIdata.DoSetImage(Request.server+amigo.url,amigo.friendPick);
		}else if(amigo.gender == "F"){
            amigo.friendPick.GetComponent<RawImage>().texture = Resources.Load("avatar_usuario_f") as Texture;
		}else{
            amigo.friendPick.GetComponent<RawImage>().texture = Resources.Load("avatar_usuario_m") as Texture;
		}
		// lvlIcon and lvlTxt are shared by all cards, so the last card filled decides the level
		// shown.
		SetLvl(amigo.lvl);

	}

    /// <summary>
    /// Maps the tier names to levels 1–5; any other value leaves the icon and text as they were.
    /// </summary>
    public void SetLvl(string nivel)
    {
        if(nivel == "inicial") {
			lvlIcon.texture = Resources.Load("inicial") as Texture;
			lvlTxt.text = "NIVEL 1";
		} else if (nivel =="bronce") {
			lvlIcon.texture = Resources.Load("bronce") as Texture;
			lvlTxt.text = "NIVEL 2";
		} else if (nivel =="plata") {
			lvlIcon.texture = Resources.Load("plata") as Texture;
			lvlTxt.text = "NIVEL 3";
		} else if (nivel =="oro") {
			lvlIcon.texture = Resources.Load("oro") as Texture;
			lvlTxt.text = "NIVEL 4";
		} else if (nivel =="luna") {
			lvlIcon.texture = Resources.Load("luna") as Texture;
			lvlTxt.text = "NIVEL 5";
		}
    }

}
