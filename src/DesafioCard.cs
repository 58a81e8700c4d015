/*
 * Renders one challenge entry from a DesafiosData record onto a card in a Unity UI. SetInfo picks
 * which sticker to show (the challenger's or the challenged's) from whether the record has a
 * desafianteId, whether it is finished and who won. It then fills the sticker image, number,
 * rarity badge, avatar and status texts, and toggles the action buttons. Start looks up the
 * UserDataUIFill and DesafiosManager components on the object named "Canvas". SetInfo keeps the
 * record in mydAR, so SendInfo and SendInfoFinalizar need a prior SetInfo call with a non-null
 * record.
 */
using UnityEngine;
using UnityEngine.UI;

public class DesafioCard : MonoBehaviour
{
	public GameObject buttonPegar;
	public GameObject buttonDesafio;
	public GameObject profilepick;
	public GameObject sticker;
	public GameObject buttonTerminar;
	public int cardID;
	public Text stickerNumber;
	public Text hora;
	public Text estado;
	public Text playerName;
	public Text status;
	public UserDataUIFill UIdata;
	public string desafioID;
	public string figuritaID;
	/// <summary>
	/// Found on "Canvas" in Start and enabled there.
	/// </summary>
	DesafiosManager dManagger;
	/// <summary>
	/// True when the record has no desafianteId; it picks the top-level branch of sticker selection
	/// in SetInfo.
	/// </summary>
	bool enviado;

	public RawImage cardProbabilityImage;
	
	/// <summary>
	/// Last non-null record given to SetInfo; it stays null until then, and both Send methods
	/// dereference it.
	/// </summary>
	public DesafiosData mydAR;


	/// <summary>
	/// GameObject.Find returns null when no active object is named "Canvas", so the GetComponent
	/// calls then throw.
	/// </summary>
	public void Start(){

		UIdata = GameObject.Find ("Canvas").GetComponent<UserDataUIFill> ();

		dManagger= GameObject.Find ("Canvas").GetComponent<DesafiosManager>();
		dManagger.enabled = true;

	}

	/// <summary>
	/// Sends one server request per sticker id, so up to two callbacks may arrive in either order.
	/// </summary>
	private void LookForFigusInfo(DesafiosData dD){
		if (dD.figuritaDesafiadoId != null) {
			Request.DoOnServer ("api/v1/figuritas/fetchFiguritaData/" + dD.figuritaDesafiadoId, true, LookForFigusInfoCallback);		
		} 
		if (dD.figuritaDesafianteData.id != null){
			Request.DoOnServer ("api/v1/figuritas/fetchFiguritaData/" + dD.figuritaDesafianteData.id, true, LookForFigusInfoCallback);	
		}
	}
	/// <summary>
	/// Responses with a non-empty error are ignored.
	/// </summary>
	void LookForFigusInfoCallback(WWW www){

		if (string.IsNullOrEmpty (www.error)) {
			var N = SimpleJSON.JSON.Parse (www.text);

			string prob;

			prob = N ["probability"].ToString ();
		}
	}

	/// <summary>
	/// A null record hides the card instead of clearing it; a non-null one rebuilds every field
	/// that the chosen branch touches.
	/// </summary>
	public void SetInfo(DesafiosData dD){

		if (dD != null) {

			// All three buttons start hidden so a reused card keeps no button from an earlier
			// record; the branches below re-enable only what applies.
			buttonTerminar.SetActive (false);
			buttonDesafio.SetActive (false);
			buttonPegar.SetActive (false);
			desafioID = dD.desafioId;

			// Restores full size in case an earlier null call shrank the card to zero.
			this.gameObject.transform.localScale = Vector3.one;
			hora.text = dD.createdAt;
			// Shows the challenger's name when present, else the challenged player's name.
			if(dD.desafianteBasicData.username != null){
				playerName.text = dD.desafianteBasicData.username;
			} else {
				playerName.text = dD.desafiadoBasicData.username;
			}



			// Fetched again here, so SetInfo works even if it runs before Start.
			UIdata = GameObject.Find ("Canvas").GetComponent<UserDataUIFill> ();

			if (dD.desafianteId == null) {
				enviado = true;
			} else {
				enviado = false;
			}

			if (enviado) {

				// With a challenger sticker image present, the shown sticker depends on whether
				// the challenge is over and who won.
				if (dD.figuritaDesafianteData.image != null) {

					// Only "False" and "false" count as unfinished; any other value, such as
					// "FALSE", falls to the winner checks.
					if (dD.terminado == "False" || dD.terminado == "false") {

						UIdata.DoSetImage (Request.server + dD.figuritaDesafiadoData.image, sticker);


						stickerNumber.text = "#" + dD.figuritaDesafiadoData.number;
						figuritaID = dD.figuritaDesafiadoData.id;

						// Probability "0" to "3" maps to the badges B_luna, B_bronce, B_plata and
						// B_oro from Resources. Any other value leaves the previous texture in
						// place. The same mapping repeats in every branch below.
						switch (dD.figuritaDesafiadoData.probability){
						case "0":
							cardProbabilityImage.texture = Resources.Load ("B_luna") as Texture;

							break;
						case "1":

							cardProbabilityImage.texture = Resources.Load ("B_bronce") as Texture;
							break;
						case "2":
							cardProbabilityImage.texture = Resources.Load ("B_plata") as Texture;

							break;
						case "3":
							cardProbabilityImage.texture = Resources.Load ("B_oro") as Texture;

							break;
						default:

							break;
						}
					} else if (dD.ganadorId != User.data.id) {

						UIdata.DoSetImage (Request.server + dD.figuritaDesafianteData.image, sticker);

						stickerNumber.text = "#" + dD.figuritaDesafianteData.number;
						figuritaID = dD.figuritaDesafianteData.id;

						switch (dD.figuritaDesafianteData.probability){
						case "0":
							cardProbabilityImage.texture = Resources.Load ("B_luna") as Texture;

							break;
						case "1":

							cardProbabilityImage.texture = Resources.Load ("B_bronce") as Texture;
							break;
						case "2":
							cardProbabilityImage.texture = Resources.Load ("B_plata") as Texture;

							break;
						case "3":
							cardProbabilityImage.texture = Resources.Load ("B_oro") as Texture;

							break;
						default:

							break;
						}

					} else {

						// The current user won, so the challenged sticker is shown, with the Pegar
						// button offered if it is not yet stuck.
						UIdata.DoSetImage (Request.server + dD.figuritaDesafiadoData.image, sticker);

						stickerNumber.text = "#" + dD.figuritaDesafiadoData.number;
						figuritaID = dD.figuritaDesafiadoData.id;

						switch (dD.figuritaDesafiadoData.probability){
						case "0":
							cardProbabilityImage.texture = Resources.Load ("B_luna") as Texture;
							break;
						case "1":

							cardProbabilityImage.texture = Resources.Load ("B_bronce") as Texture;
							break;
						case "2":
							cardProbabilityImage.texture = Resources.Load ("B_plata") as Texture;

							break;
						case "3":
							cardProbabilityImage.texture = Resources.Load ("B_oro") as Texture;

							break;
						default:

							break;
						}

						// Pegada values other than these four cases leave the button hidden from
						// the reset above.
						if (dD.figuritaDesafiadoData.pegada == "False" || dD.figuritaDesafiadoData.pegada == "false") {

							buttonPegar.SetActive (true);

						} else if (dD.figuritaDesafiadoData.pegada == "True" || dD.figuritaDesafiadoData.pegada == "true") {

							buttonPegar.SetActive (false);
						}
					}

				} else {

					// Without a challenger sticker image, the challenged sticker is shown.
					UIdata.DoSetImage (Request.server + dD.figuritaDesafiadoData.image, sticker);

					stickerNumber.text = "#" + dD.figuritaDesafiadoData.number;
					figuritaID = dD.figuritaDesafiadoData.id;

					switch (dD.figuritaDesafiadoData.probability){
					case "0":
						cardProbabilityImage.texture = Resources.Load ("B_luna") as Texture;

						break;
					case "1":

						cardProbabilityImage.texture = Resources.Load ("B_bronce") as Texture;
						break;
					case "2":
						cardProbabilityImage.texture = Resources.Load ("B_plata") as Texture;

						break;
					case "3":
						cardProbabilityImage.texture = Resources.Load ("B_oro") as Texture;

						break;
					default:

						break;
					}

				}

					
			} else {
				// Record with a desafianteId: the winner sees the challenger's sticker; all other
				// users see the challenged one.
				if (dD.figuritaDesafianteData.image != null) {

					if (dD.ganadorId == User.data.id) {

						UIdata.DoSetImage (Request.server + dD.figuritaDesafianteData.image, sticker);

						stickerNumber.text = "#" + dD.figuritaDesafianteData.number;
						figuritaID = dD.figuritaDesafianteData.id;

						switch (dD.figuritaDesafianteData.probability){
						case "0":
							cardProbabilityImage.texture = Resources.Load ("B_luna") as Texture;
							break;
						case "1":

							cardProbabilityImage.texture = Resources.Load ("B_bronce") as Texture;
							break;
						case "2":
							cardProbabilityImage.texture = Resources.Load ("B_plata") as Texture;

							break;
						case "3":
							cardProbabilityImage.texture = Resources.Load ("B_oro") as Texture;

							break;
						default:

							break;
						}
						if (dD.figuritaDesafianteData.pegada == "False" || dD.figuritaDesafianteData.pegada == "false") {

							buttonPegar.SetActive (true);

						} else if (dD.figuritaDesafianteData.pegada == "True"|| dD.figuritaDesafianteData.pegada == "true") {

							buttonPegar.SetActive (false);
						}
					} else if (dD.desafianteBasicData.id == User.data.id) {

						UIdata.DoSetImage (Request.server + dD.figuritaDesafiadoData.image, sticker);

						stickerNumber.text = "#" + dD.figuritaDesafiadoData.number;
						figuritaID = dD.figuritaDesafiadoData.id;

						switch (dD.figuritaDesafiadoData.probability){
						case "0":
							cardProbabilityImage.texture = Resources.Load ("B_luna") as Texture;
							break;
						case "1":

							cardProbabilityImage.texture = Resources.Load ("B_bronce") as Texture;
							break;
						case "2":
							cardProbabilityImage.texture = Resources.Load ("B_plata") as Texture;

							break;
						case "3":
							cardProbabilityImage.texture = Resources.Load ("B_oro") as Texture;

							break;
						default:

							break;
						}
					} else {

						UIdata.DoSetImage (Request.server + dD.figuritaDesafiadoData.image, sticker);

						stickerNumber.text = "#" + dD.figuritaDesafiadoData.number;
						figuritaID = dD.figuritaDesafiadoData.id;

						switch (dD.figuritaDesafiadoData.probability){
						case "0":
							cardProbabilityImage.texture = Resources.Load ("B_luna") as Texture;
							break;
						case "1":

							cardProbabilityImage.texture = Resources.Load ("B_bronce") as Texture;
							break;
						case "2":
							cardProbabilityImage.texture = Resources.Load ("B_plata") as Texture;

							break;
						case "3":
							cardProbabilityImage.texture = Resources.Load ("B_oro") as Texture;

							break;
						default:

							break;
						}
					}
				} else {

					UIdata.DoSetImage (Request.server + dD.figuritaDesafiadoData.image, sticker);


					stickerNumber.text = "#" + dD.figuritaDesafiadoData.number;
					// Takes the id from figuritaDesafiadoId rather than from
					// figuritaDesafiadoData.id, as the other branches do.
					figuritaID = dD.figuritaDesafiadoId;

					switch (dD.figuritaDesafiadoData.probability){
					case "0":
						cardProbabilityImage.texture = Resources.Load ("B_luna") as Texture;
						break;
					case "1":

						cardProbabilityImage.texture = Resources.Load ("B_bronce") as Texture;
						break;
					case "2":
						cardProbabilityImage.texture = Resources.Load ("B_plata") as Texture;

						break;
					case "3":
						cardProbabilityImage.texture = Resources.Load ("B_oro") as Texture;

						break;
					default:

						break;
					}
				}
			}

			// An image counts as missing when empty, null or the literal text "null". Challenger
			// first, then challenged, then a gendered default avatar.
			if (dD.desafianteBasicData.image != string.Empty && dD.desafianteBasicData.image != null && dD.desafianteBasicData.image != "null") {
				UIdata.DoSetImage (Request.server + dD.desafianteBasicData.image, profilepick);
			} else if(dD.desafiadoBasicData.image != string.Empty && dD.desafiadoBasicData.image != null && dD.desafiadoBasicData.image != "null"){

				UIdata.DoSetImage (Request.server + dD.desafiadoBasicData.image, profilepick);
			} else if (dD.desafiadoBasicData.gender == "F" || dD.desafianteBasicData.gender == "F") {
				profilepick.GetComponent<RawImage> ().texture = Resources.Load ("avatar_usuario_f") as Texture;
			} else {
				profilepick.GetComponent<RawImage> ().texture = Resources.Load ("avatar_usuario_m") as Texture;
			}

			// Status codes not listed here leave both texts as they were on this card.
			switch (dD.status) {
			// Codes "1" and "0" share one case. A non-null challenged username gives the waiting
			// text; otherwise the card offers the accept or reject button.
			case "1":
			case "0":
				status.text = "PENDIENTE";

				if (dD.desafiadoBasicData.username != null) {

					estado.text = "Debes esperar a que contesten tu desafío";

					buttonDesafio.SetActive (false);


				} else {

					estado.text = "Acepta o rechaza el desafío";
					buttonDesafio.SetActive (true);
				}
				break;
			case "2":
				status.text = "PENDIENTE";

				// Terminar is shown only when the challenged username is present.
				if (dD.desafiadoBasicData.username != null) {
					estado.text = "DESAFIADO HA RESPONDIDO";
					buttonTerminar.SetActive (true);

				} else {
					estado.text = "Espera las respuestas";
					buttonTerminar.SetActive (false);
				}

				break;
			case "3":

				if (dD.ganadorId == User.data.id) {
					status.text = "GANADO";

					estado.text = "Ganaste el Sticker";

				} else {
					status.text = "PERDIDO";

					estado.text = "Has perdido el Sticker";
				}
				break;
			case "8":
				status.text = "VENCIDO";
				estado.text = "DESAFÍO VENCIDO";

				break;
			case "9":
				status.text = "RECHAZADO";

				estado.text = "DESAFÍO RECHAZADO";

				break;
			case "10":
				if (dD.ganadorId == User.data.id) {
					status.text = "GANADO";
					estado.text = "DESAFÍO VENCIDO";

				} else {
					status.text = "VENCIDO";

					estado.text = "DESAFÍO VENCIDO, NO ACEPTADO";

				}
				break;
			case "11":

				// && binds tighter than ||: the user wins if they are the winner, or if
				// desafiadoId is non-null and the description matches that exact text.
				if (dD.ganadorId == User.data.id|| dD.desafiadoId != null && dD.statusDescription == "DESAFIO VENCIDO DESAFIADO ABANDONA MIENTRAS RESPONDE") {

					status.text = "GANADO";
					estado.text = "tu rival abandonó el desafio, ganaste el sticker!" ;

				} else {
					status.text = "PERDIDO";

					estado.text = "DESAFÍO VENCIDO, ABANDONADO";
				}
				break;
			case "12":
				if (dD.ganadorId == User.data.id) {
					status.text = "GANADO";
					estado.text = "Ganaste el Sticker";
				} else {
					status.text = "VENCIDO";
					estado.text = "NO SE RESPONDIÓ A TIEMPO";
				}
				break;
			case "13":

				if (dD.ganadorId == User.data.id) {

					status.text = "GANADO";
					estado.text = "GANASTE EL STICKER";
					// bool.Parse accepts "true" or "false" in any case, throws FormatException on
					// other text and ArgumentNullException on null.
					if (!bool.Parse (dD.figuritaDesafiadoData.pegada)) {
						buttonPegar.SetActive (true);	
					}
				} else {
					
					status.text = "PERDIDO";


					estado.text = "ABANDONASTE EL DESAFÍO, HAS PERDIDO EL STICKER";
				}
				break;
			}



			// Stored only on the non-null path, so a null call keeps the previous record.
			mydAR = dD;
		} else {
			// Zero scale hides the card while it stays active.
			this.gameObject.transform.localScale = Vector3.zero;


		}
	}

	/// <summary>
	/// Passes the challenged sticker and the challenger profile fields to the start-challenge
	/// screen. mydAR and its nested data must be non-null.
	/// </summary>
	public void SendInfo(StartDesafioMng sDM){
		sDM.SetInfo(mydAR.figuritaDesafiadoData.image, mydAR.desafianteBasicData.image, 
		mydAR.desafianteBasicData.username, mydAR.figuritaDesafiadoData.number, 
		mydAR.desafioId, mydAR.desafianteId, mydAR.figuritaDesafiadoId, 
		mydAR.desafianteBasicData.logros.nivel, mydAR.figuritaDesafiadoData.probability);	
	}

	public void SendInfoFinalizar(){
		// FindObjectOfType runs twice and returns the first active instance each time. The id is
		// set before FillInfo receives the full record.
		GameObject.FindObjectOfType<FinalizarDesafioMng>().desafioElegidoID = mydAR.desafioId;
		GameObject.FindObjectOfType<FinalizarDesafioMng>().FillInfo(mydAR);
	}

	/// <summary>
	/// Uses the challenged sticker's pegada when that data exists, else the challenger's. Other
	/// pegada values leave the button untouched.
	/// </summary>
	private void TurnOn(DesafiosData dD){

		if (dD.figuritaDesafiadoData != null) {
			
			if (dD.figuritaDesafiadoData.pegada == "False" || dD.figuritaDesafiadoData.pegada == "false") {

				buttonPegar.SetActive (true);

			} else if (dD.figuritaDesafiadoData.pegada == "True" || dD.figuritaDesafiadoData.pegada == "true") {

				buttonPegar.SetActive (false);
			}

		} else if (dD.figuritaDesafianteData != null) {
			
			if (dD.figuritaDesafianteData.pegada == "False" || dD.figuritaDesafianteData.pegada == "false") {

				buttonPegar.SetActive (true);

			} else if (dD.figuritaDesafianteData.pegada == "True" || dD.figuritaDesafianteData.pegada == "true") {

				buttonPegar.SetActive (false);
			}
		}


	}
	

}
