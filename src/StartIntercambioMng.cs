/*
 * Fills a panel for one incoming trade and sends the player's answer. SetInfo stores the trade,
 * requester and sticker ids and shows the name, number, a border chosen by probability and two
 * images. BuscarFigus passes those ids to the StickerManager. ElegirFigurita must run before
 * DoAceptar, which sends the chosen sticker id with the trade id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartIntercambioMng : MonoBehaviour {

	public Text nombre;
	public Text numeroFigu;
	public GameObject pick;
	public GameObject profilePick;
	public string intercambioID;
	public string desafianteID;
	public string figuID;
	public string urlFigu;
	public string figuIDToUse,figuNumToUse,urlFiguToUse,urlProfilePick;
	public StickerManager sM;
	public RawImage border;

	public void SetInfo(string baseUrlPick,string baseUrlProfilePick,string baseNombre,
		string baseNumeroFigu,string baseIntercambioID,string baseSolicitanteID,string baseFiguID,string probability){
		intercambioID = baseIntercambioID;
		desafianteID = baseSolicitanteID;
		urlProfilePick = baseUrlProfilePick;
		urlFigu = baseUrlPick;
		figuID = baseFiguID;
		nombre.text = baseNombre;
		numeroFigu.text = "#" + baseNumeroFigu;
		// Probability "0" to "3" picks one of four border textures; any other value keeps the
		// current border.
		switch (probability){
		case ("0"):
			border.texture = Resources.Load("B_luna") as Texture;
			break;
		case("1"):
			border.texture = Resources.Load("B_bronce") as Texture;
			break;
		case("2"):
			border.texture = Resources.Load("B_plata") as Texture;
			break;
		case("3"):
			border.texture = Resources.Load("B_oro") as Texture;
			break;
		}
		// Empty, null or the text "Null" shows the avatarSolo placeholder; otherwise the image is
		// loaded from Request.server plus the path through UserDataUIFill on the "Canvas" object.
		if (baseUrlPick != string.Empty && baseUrlPick != null && baseUrlPick != "Null")
		{
			GameObject.Find ("Canvas").GetComponent<UserDataUIFill> ().DoSetImage (Request.server + baseUrlPick, pick);
		}else{
			pick.GetComponent<RawImage>().texture = Resources.Load("avatarSolo") as Texture;
		}
		if (baseUrlProfilePick != string.Empty && baseUrlProfilePick != null && baseUrlProfilePick != "Null")
		{
			GameObject.Find ("Canvas").GetComponent<UserDataUIFill> ().DoSetImage (Request.server + baseUrlProfilePick, profilePick);
		}else{
			profilePick.GetComponent<RawImage>().texture = Resources.Load("avatarSolo") as Texture;
		}
	}

	public void RechasarIntercambio(){
		Intercambios.CancelarIntercambio (intercambioID);
	}

	public void BuscarFigus(){
		sM.desafioID = intercambioID;
		sM.desafianteID = desafianteID;
		sM.figuritaID = figuID;
	}

	public void ElegirFigurita(StickerHolder sh){
		figuIDToUse = sh.GetNewHolderStickerData().id.ToString();
		figuNumToUse = sh.GetNewHolderStickerData().number.ToString();
		urlFiguToUse = sh.GetNewHolderStickerData().imagen;
	}

	public void DoAceptar(){
		Intercambios.AceptarIntercambio (figuIDToUse, intercambioID);
	}
}
