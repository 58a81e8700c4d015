/*
 * Holds one incoming challenge for the logged-in user. SetInfo stores the challenge and the
 * challenger's data and shows the sticker and profile images, or a default avatar.
 * BuscarFigusDesafiado passes the ids to the StickerManager so the user can pick a sticker.
 * ElegirFigurita records that pick, and DoAceptar or RechasarDesafio sends the decision through
 * Desafios. IntroEnfrentamientoMng later reads these public fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartDesafioMng : MonoBehaviour {

public Text nombre;
public Text numeroFigu;

public GameObject pick;
public GameObject profilePick;
public string desafioID;
public string desafianteID;
public string figuID;
public string urlFigu;
public string figuIDToUse;
public string figuNumToUse;
public string urlFiguToUse;
public string urlProfilePick;
public string myRank;
public string probabilityFiguDesafiado;
public string probabilityFiguDesasfiante;
public RawImage border;

public StickerManager sM;


	/// <summary>
	/// probability describes the challenger's sticker and sets its border; rank is stored as
	/// myRank.
	/// </summary>
	public void SetInfo (string baseUrlPick, string baseUrlProfilePick, string baseNombre, string baseNumeroFigu, string dID, string desafID, string fID, string rank, string probability) {
		myRank = rank;
		desafioID = dID;
		desafianteID = desafID;
		urlProfilePick = baseUrlProfilePick;
		urlFigu = baseUrlPick;
		figuID = fID;
		nombre.text = baseNombre;
		numeroFigu.text = "#"+baseNumeroFigu;
		probabilityFiguDesasfiante = probability;
		switch (probability) {
			case "0" :
			border.texture = Resources.Load("B_luna") as Texture;
			break;
			case "1" :
			border.texture = Resources.Load("B_bronce") as Texture;
			break;
			case "2" :
			border.texture = Resources.Load("B_plata") as Texture;
			break;
			case "3":
			border.texture = Resources.Load("B_oro") as Texture;
			break;
		}
		// Treats null, empty and the literal text "Null" as having no image, e.g. "Null" falls
		// back to avatarSolo.
		if(baseUrlPick != string.Empty && baseUrlPick != null && baseUrlPick != "Null"){
			GameObject.Find("Canvas").GetComponent<UserDataUIFill>().DoSetImage(Request.server+baseUrlPick,pick);
		}else{
			pick.GetComponent<RawImage>().texture = Resources.Load("avatarSolo") as Texture;
		}
		if(baseUrlProfilePick != string.Empty && baseUrlProfilePick != null && baseUrlProfilePick != "Null"){
			GameObject.Find("Canvas").GetComponent<UserDataUIFill>().DoSetImage(Request.server+baseUrlProfilePick,profilePick);
		}else{
			profilePick.GetComponent<RawImage>().texture = Resources.Load("avatarSolo") as Texture;
		}
	}

	public void RechasarDesafio () {
		Desafios.RechasarDesafio(desafioID);
	}

	public void BuscarFigusDesafiado () {
		sM.desafioID = desafioID;
		sM.desafianteID = desafianteID;
		sM.figuritaID = figuID;
		sM.figuritasParaPedirDesafio = true;
	}

	public void ElegirFigurita (StickerHolder sh) {
		// Values are stored as strings, including probability, to match the string codes used for
		// borders.
		figuIDToUse = sh.GetNewHolderStickerData().id.ToString();
		figuNumToUse = sh.GetNewHolderStickerData().number.ToString();
		urlFiguToUse = sh.GetNewHolderStickerData().imagen;
		probabilityFiguDesafiado = sh.GetNewHolderStickerData().probability.ToString();
	}

	public void DoAceptar () {
		// Uses figuIDToUse, so ElegirFigurita must have run first or the id sent is empty or null.
		Desafios.AceptarDesafio(figuIDToUse,desafioID);
	}
}
