/*
 * Drives a challenge list screen. Start optionally takes a one-shot service choice from
 * PlayerPrefs, then asks for page 1 of notifications; the callback either reloads with a reset (a
 * new unread challenge notification) or calls FirstFill for the current service. FirstFill asks
 * Desafios to load sent or received challenges. The public FirstFillCallbackForEnviados and
 * FirstFillCallbackForRecibidos copy Desafios' dictionary, sort every entry into per-result lists
 * by status, and hand one list to the card rows. Update keeps those rows recycled as the container
 * scrolls, so a fixed set of rows can page through a longer list using the holder ids and the
 * applyBottomDragLimit flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using SimpleJSON;
using UnityEngine.SceneManagement;

public class DesafiosManager : MonoBehaviour {

	/// <summary>
	/// One card per row. Start fills this from each row's first child when the inspector leaves it
	/// empty, so cards[i] is the card inside row i in the starting order.
	/// </summary>
	public List<Transform> cards = new List<Transform>();
	public bool reload;
	public string service;
	/// <summary>
	/// SetMsj keeps exactly one of these two visible.
	/// </summary>
	public GameObject enviadoErrorMsj, goodMsj;
	public GameObject noFiguMsj;

	[Header("Lists for Enviados")]
	public List<DesafiosData> enviadosList = new List<DesafiosData>();
	public List<DesafiosData> recibidosList = new List<DesafiosData>();
	public List<DesafiosData> ganadosList = new List<DesafiosData>();
	public List<DesafiosData> perdidosList = new List<DesafiosData>();
	public List<DesafiosData> pendientesList = new List<DesafiosData>();
	public List<DesafiosData> vencidosList = new List<DesafiosData>();
	public List<DesafiosData> rechasadosList = new List<DesafiosData>();

	/// <summary>
	/// Replaced wholesale by the Desafios dictionaries in the fill callbacks, so these point at the
	/// same dictionary objects afterwards rather than holding copies.
	/// </summary>
	public Dictionary<int, DesafiosData> enviadoDictionary = new Dictionary<int, DesafiosData>();
	public Dictionary<int, DesafiosData> recibiosDictionary = new Dictionary<int, DesafiosData>();

	private int holderCount;


	private bool slideAllTheWayToTheTop;
	private bool slideDone;

	private int stickerCount;
	private int serverResponsePending;

	/// <summary>
	/// Static, so it survives scene loads. FirstFill acts on it once, and DesafiarFiguritaExterno
	/// empties it.
	/// </summary>
	public static string externalID = string.Empty;

	//Drag
	public RectTransform rowContainer;
	/// <summary>
	/// topRow and BottomRow are refreshed each frame from the first and last child of rowContainer.
	/// The two limits are the world-space heights past which a row gets recycled.
	/// </summary>
	public GameObject topRow, BottomRow, topLimit, BottomLimit;
	public GameObject lista,noLista;
	public ScrollRect scrollR;
	public List<Button> myPhilters = new List<Button>();

	/// <summary>
	/// Mark which family of lists the per-result lists currently hold, so ChangePhilter knows which
	/// Send method to use. At most one is true after FirstFill.
	/// </summary>
	private bool enviados;
	private bool recibidos;

	public StartDesafioMng sDM;
	public IntroEnfrentamientoMng introEnfrentamientoMng;
	public Text noCardsMsjText;
	public GameObject fetchAPD;
	private InterfaceActions iActions;

	public Button filtroEnviados, filtroRecibidos, filtroTodos;

	/// <summary>
	/// Notification ids that have already triggered a reload, so the same unread notification does
	/// not reset the list twice during this object's life.
	/// </summary>
	private List<int> notificationsIDLoaded = new List<int>();

	/// <summary>
	/// Static and read by FirstFill as the reset argument for Desafios, then set back to false
	/// there, so one reset request affects only the next fetch.
	/// </summary>
	private static bool resetInfo = false;
	private DateTime today = DateTime.Now;

	public float offset;
	/// <summary>
	/// Set once recycling finds a holder with no data (the list has ended). While set, the scroll
	/// stops at bottomLimitVal and BringToBottom does nothing. BringToTop and each Send method
	/// clear it.
	/// </summary>
	private bool applyBottomDragLimit = false;
	public bool allowLoop = false;
	public float bottomLimitVal;

	/// <summary>
	/// Empties the Desafios dictionaries and all result lists except rechasadosList. The fetch
	/// methods clear that list themselves.
	/// </summary>
	public void ClearDesafios(){
		Desafios.CleanDisctionarys ();
		enviadosList.Clear ();
		recibidosList.Clear ();
		ganadosList.Clear ();
		perdidosList.Clear ();
		pendientesList.Clear ();
		vencidosList.Clear ();
	}

	public void Start()
	{
		// Row i's card is taken from grandchild 0, the same path BringToBottom and BringToTop use
		// through rect.transform.GetChild(0).
		if (cards.Count <= 0) {
			for (int a = 0; a < rowContainer.childCount; a++) {
				cards.Add (rowContainer.GetChild (a).GetChild (0));
			}
		}

		iActions = GetComponent<InterfaceActions> ();

		// A stored "VACIO" marks the preference as already used. It is written back right after
		// reading, so the choice applies to only one Start. The filter button left
		// non-interactable is the one for the active service, and DoResetAndReload later reads
		// that state.
		if (PlayerPrefs.HasKey ("SERVICE") && PlayerPrefs.GetString ("SERVICE").CompareTo ("VACIO") != 0 && !string.IsNullOrEmpty(PlayerPrefs.GetString ("SERVICE"))) {
			service = PlayerPrefs.GetString ("SERVICE");
			PlayerPrefs.SetString("SERVICE", "VACIO");
			PlayerPrefs.Save ();
			if (service.CompareTo ("enviados") == 0) {
				filtroEnviados.interactable = false;
				filtroRecibidos.interactable = true;
			} else {
				filtroEnviados.interactable = true;
				filtroRecibidos.interactable = false;
			}
		}

		// The service fetch is not started here. It happens in the notifications callback, so the
		// list loads only after that request returns, whether it succeeds or fails.
		GetAllNotifications(1);

		reload = false;

	}

	public void SetNoCardMsj(string n){
		switch (n) {
		case "todos":
			noCardsMsjText.text = "nuevos";
			break;
		case "ganados":
			noCardsMsjText.text = "ganados";
			break;
		case "perdidos":
			noCardsMsjText.text = "perdidos";
			break;
		case "pendientes":
			noCardsMsjText.text = "pendientes";
			break;
		case "vencidos":
			noCardsMsjText.text = "vencidos";
			break;
		case "rechazados":
			noCardsMsjText.text = "rechazados";
			break;
		default:
			noCardsMsjText.text = "nuevos";
			break;
		}
	}

	public void SetService(string s){
		service = s;
	}

	public void SetMsj(bool state){
		if (!state) {
			enviadoErrorMsj.SetActive (true);
			goodMsj.SetActive (false);
		} else {
			enviadoErrorMsj.SetActive (false);
			goodMsj.SetActive (true);
		}
	}

	public void DoReset(bool reset){
		resetInfo = reset;
	}

	//Esta funcion la invoca OverLayerManager cuando se envia un desafio exitosamente
	public void DoResetAndReload(bool res)
	{
		resetInfo = res;

		// Se resetea toda la info
		ClearDesafios ();
		// Se vuelve a traer la info
		if (!filtroRecibidos.interactable)
		{
			FirstFill("recibidos");
		}
		else if (!filtroEnviados.interactable)
		{
			FirstFill("enviados");
		}

		CleanUIPhilter ();
		ChangePhilter ("todos");
		filtroTodos.interactable = false;
	}


	/// <summary>
	/// Children are expected to be named "0", "1", ...; each is put back at the sibling index
	/// matching its name, undoing any reordering from recycling. Holder ids are then reset to their
	/// card index, so card i starts on entry i.
	/// </summary>
	public void FirstFill(string service){

		enviadoDictionary.Clear();
		recibiosDictionary.Clear();

		for (int a = 0; a < rowContainer.childCount; a++) {
			rowContainer.FindChild (a.ToString()).SetSiblingIndex (a);
		}
		for (int a = 0; a < cards.Count; a++) {
			cards [a].GetComponent<StickerHolder> ().ResetStickerHolder ();
			cards [a].GetComponent<StickerHolder> ().holderID = a;
		}

		// Any service other than "enviados" or "recibidos" starts no fetch and leaves both flags
		// as they were.
		switch (service) {
		case "enviados":
			Desafios.DesafiosEnviados (resetInfo);
			enviados = true;
			recibidos = false;
			break;
		case "recibidos":
			Desafios.AllRecibidos (resetInfo);
			recibidos = true;
			enviados = false;
			break;
		}
		resetInfo = false;

		//El juego fue abierto con un external URL para desafiar (Vino del album)
		if (externalID != string.Empty && externalID != null) {
			DesafiarFiguritaExterno ();
		}
	}


	//ENVIADOS//
	public void FirstFillCallbackForEnviados(){
		enviadoDictionary = Desafios.enviadoDictionary;
		FetchInfoForEnviados ();
	}


	//FETCH DATA.
	private void FetchInfoForEnviados (){
		ganadosList.Clear ();
		perdidosList.Clear ();
		pendientesList.Clear ();
		rechasadosList.Clear ();
		vencidosList.Clear ();
		recibidosList.Clear ();
		enviadosList.Clear ();

		foreach (KeyValuePair<int, DesafiosData> entry in enviadoDictionary) {
			DesafiosData dD = new DesafiosData ();

			string createdAt = entry.Value.createdAt;
			// Removes a fixed "-0300" suffix and swaps the 'T' separator, so
			// yyyy-MM-ddTHH:mm:ss-0300 becomes yyyy-MM-dd HH:mm:ss. Other offsets are left in the
			// text.
			createdAt = createdAt.Replace ("-0300", string.Empty);
			dD.createdAt = createdAt.Replace ("T", " ");

			dD.desafianteBasicData = entry.Value.desafianteBasicData;
			dD.desafiadoBasicData = entry.Value.desafiadoBasicData;
			dD.desafianteId = entry.Value.desafianteId;
			dD.ganadorId = entry.Value.ganadorId;
			dD.desafioId = entry.Value.desafioId;
			dD.desafiadoId = entry.Value.desafiadoId;
			dD.figuritaDesafiadoData = entry.Value.figuritaDesafiadoData;
			dD.figuritaDesafianteData = entry.Value.figuritaDesafianteData;
			dD.figuritaDesafiadoId = entry.Value.figuritaDesafiadoId;
			dD.terminado = entry.Value.terminado;
			dD.perdido = entry.Value.perdido;
			dD.ganado = entry.Value.ganado;
			dD.status = entry.Value.status;
			// Underscores become spaces here, which is why the status "11" check below compares
			// against the spaced form.
			dD.statusDescription = entry.Value.statusDescription.Replace ("_", " ");
			// Sent challenges: 0–2 are pending. 3 is won or lost by ganadorId. 8 is expired and 9
			// is rejected. 10 and 12 are won or expired. 11 is won also when the description
			// matches. 13 is always lost. Any other status appears only in the full list.
			switch(dD.status){
			case "0":
				pendientesList.Add (dD);
				break;
			case "1":
				pendientesList.Add (dD);
				break;
			case "2":
				//respondido
				pendientesList.Add (dD);
				break;
			case "3":
				
				if (dD.ganadorId == User.data.id) {
					ganadosList.Add (dD);
				} else {
					perdidosList.Add (dD);
				}
				break;
			case "8":
				vencidosList.Add (dD);
				break;
			case "9":
				rechasadosList.Add (dD);
				break;
			case "10":
				//Ambos resultados posibles
				if (dD.ganadorId == User.data.id) {
					ganadosList.Add (dD);
				} else {
					vencidosList.Add (dD);
				}
				break;
			case "11":
				//Ambos resultados posibles
				if (dD.ganadorId == User.data.id || dD.statusDescription == "DESAFIO VENCIDO DESAFIADO ABANDONA MIENTRAS RESPONDE") {
					ganadosList.Add (dD);
				} else {
					vencidosList.Add (dD);
				}
				break;
			case "12":
				if (dD.ganadorId == User.data.id) {
					ganadosList.Add (dD);
				}else{
					vencidosList.Add (dD);
				}
				break;
			case "13":
				perdidosList.Add (dD);
				break;
			}
			enviadosList.Add (dD);

		}//FOREACH CIERRE

		SendInfoForEnviados (enviadosList);
	}

	public void SendInfoForEnviados(List<DesafiosData> dED){

		// The scroll limit and the bottom clamp start again for the list now shown. The limit for
		// the last card is (card height + offset) × (count − 1): height 200, offset 10 and 5
		// challenges give 840; an empty list makes it negative.
		bottomLimitVal = (cards [0].GetComponent<RectTransform>().rect.height + offset) * (dED.Count - 1);
		applyBottomDragLimit = false;
		// Every card's holder receives the whole list, each entry under its index. Each card then
		// shows the entry its own holder id picks. With 5 cards and 12 entries, cards show entries
		// 0–4 until recycling moves the ids on.
		if (dED.Count > 0) {
			noLista.SetActive (false);
			lista.SetActive (true);
			for (int a = 0; a < cards.Count; a++) {
				for (int d = 0; d < dED.Count; d++) {
					cards [a].GetComponent<StickerHolder> ().SetHolderDesafioData (d, dED [d]);
				}
				cards [a].GetComponent<DesafioCard> ().SetInfo (cards [a].GetComponent<StickerHolder> ().GetNewHolderDesafioData ());
			}
		} else {
			lista.SetActive (false);
			noLista.SetActive (true);
		}
	}

	//RECIBIDOS//
	public void FirstFillCallbackForRecibidos(){
		recibiosDictionary = Desafios.recibidosDictionary;
		FetchInfoForRecibidos ();
	}

	//FETCH DATA.
	private void FetchInfoForRecibidos(){
		ganadosList.Clear ();
		perdidosList.Clear ();
		pendientesList.Clear ();
		rechasadosList.Clear ();
		vencidosList.Clear ();
		recibidosList.Clear ();
		enviadosList.Clear ();

		foreach (KeyValuePair<int, DesafiosData> entry in recibiosDictionary) {
			DesafiosData dD = new DesafiosData ();

			string createdAt = entry.Value.createdAt;
			createdAt = createdAt.Replace ("-0300", string.Empty);
			dD.createdAt = createdAt.Replace ("T", " ");

			dD.desafianteBasicData = entry.Value.desafianteBasicData;
			dD.desafiadoBasicData = entry.Value.desafiadoBasicData;
			dD.desafianteId = entry.Value.desafianteId;
			dD.ganadorId = entry.Value.ganadorId;
			dD.desafioId = entry.Value.desafioId;
			dD.desafiadoId = entry.Value.desafiadoId;
			dD.figuritaDesafiadoData = entry.Value.figuritaDesafiadoData;
			dD.figuritaDesafiadoId = entry.Value.figuritaDesafiadoId;
			dD.figuritaDesafianteData = entry.Value.figuritaDesafianteData;
			dD.terminado = entry.Value.terminado;
			dD.perdido = entry.Value.perdido;
			dD.ganado = entry.Value.ganado;
			dD.status = entry.Value.status;
			dD.statusDescription = entry.Value.statusDescription.Replace ("_", " ");

			// Received challenges differ from sent ones in two places. A status 11 that is not won
			// counts as lost, not expired, and status 13 always counts as won.
			switch(dD.status){
			case "0":
				//resend
				pendientesList.Add (dD);
				break;
			case "1":
				//enviado
				pendientesList.Add (dD);
				break;
			case "2":
				//respondido
				pendientesList.Add (dD);
				break;
			case "3":
				//finalizado
				if (dD.ganadorId == User.data.id) {
					ganadosList.Add (dD);
				} else {
					perdidosList.Add (dD);
				}
				break;
			case "8":
				//vencido (desafiante)
				vencidosList.Add (dD);
				break;
			case "9":
				//rechazado
				rechasadosList.Add (dD);
				break;
			case "10":
				//desafiado abandona sin responder
				if (dD.ganadorId == User.data.id) {
					ganadosList.Add (dD);
				} else {
					vencidosList.Add (dD);
				}
				break;
			case "11":
				//ya respondio, el desafiante no hizo nada
				if (dD.ganadorId == User.data.id) {
					ganadosList.Add (dD);
				} else {
					perdidosList.Add (dD);
				}
				break;
			case "12":
				//ya respondio, el desafiante no hizo nada
				if (dD.ganadorId == User.data.id) {
					ganadosList.Add (dD);
				} else {
					vencidosList.Add (dD);
				}
				break;
			case "13":
				ganadosList.Add (dD);
				break;
			}
			recibidosList.Add (dD);

		}//FOREACH CIERRE

		SendInfoForRecibidos(recibidosList);
	}



	public void SendInfoForRecibidos(List<DesafiosData> dAR){

		// Same bottom limit as the sent list: (card height + offset) × (count − 1).
		bottomLimitVal = (cards [0].GetComponent<RectTransform>().rect.height + offset) * (dAR.Count - 1);
		applyBottomDragLimit = false;
		if (dAR.Count > 0) {
			noLista.SetActive (false);
			lista.SetActive (true);
			for (int a = 0; a < cards.Count; a++) {
				for (int d = 0; d < dAR.Count; d++) {
					cards [a].GetComponent<StickerHolder> ().SetHolderDesafioData (d, dAR [d]);
				}
				cards [a].GetComponent<DesafioCard> ().SetInfo (cards [a].GetComponent<StickerHolder> ().GetNewHolderDesafioData ());

			}
		} else {
			lista.SetActive (false);
			noLista.SetActive (true);
		}
	}
		

	void Update()
	{
		// Runs every frame, so the row references and the scroll clamps always match the current
		// child order.
		CheckRowPos ();

		//---------------------User input----------------
		if (slideAllTheWayToTheTop) {
			// Eases the container's y toward 0 at a rate of deltaTime × 8. It stops once y drops
			// below 10, to avoid an endless approach.
			rowContainer.anchoredPosition = Vector2.Lerp (rowContainer.anchoredPosition, new Vector2 (rowContainer.anchoredPosition.x, 0), Time.deltaTime * 8);
			if (rowContainer.anchoredPosition.y < 10) {
				slideAllTheWayToTheTop = false;
				slideDone = true;
			}
		}
	}




	private void CheckRowPos(){
		topRow = rowContainer.transform.GetChild(0).gameObject;
		BottomRow = rowContainer.transform.GetChild(rowContainer.childCount-1).gameObject;
		ScrollUpdate ();
	}

	public void ScrollUpdate(){

		// The top clamp always applies. The bottom clamp applies only once recycling has reached
		// the end of the data.
		if (rowContainer.anchoredPosition.y < 0) {
			rowContainer.anchoredPosition = new Vector2 (rowContainer.anchoredPosition.x, 0);
		} else if(rowContainer.anchoredPosition.y > bottomLimitVal && applyBottomDragLimit) {
			rowContainer.anchoredPosition = new Vector2 (rowContainer.anchoredPosition.x, bottomLimitVal);
		}

		// Only one row is recycled per frame, because of the else-if. A fast scroll spreads its
		// recycling over several frames.
		if (topRow.transform.position.y > topLimit.transform.position.y) {
			BringToBottom (topRow.GetComponent<RectTransform> ());
		} else if (BottomRow.transform.position.y < BottomLimit.transform.position.y) {
			BringToTop (BottomRow.GetComponent<RectTransform> ());
		}
	}


	/// <summary>
	/// Moves the row that scrolled past the top to just below the last row, one card height plus
	/// offset lower, and makes it the last child.
	/// </summary>
	private void BringToBottom(RectTransform rect){

		if (applyBottomDragLimit) {
			return;
		}

		// The holder moves forward by cards.Count, past the ids the other rows hold. With 5 rows,
		// the row on entry 0 moves to entry 5.
		rect.transform.GetChild (0).GetComponent<StickerHolder> ().ModifyHolderID (cards.Count);
		rect.anchoredPosition = rowContainer.transform.GetChild (rowContainer.childCount - 1).GetComponent<RectTransform> ().anchoredPosition - (new Vector2 (0, rect.rect.height + offset));

		// The row is moved and reordered before its data is checked. When the data has run out, it
		// still ends up at the bottom, just without new info.
		rect.transform.SetSiblingIndex (rowContainer.transform.childCount - 1);

		foreach (Transform t in new Transform[]{ rect.transform.GetChild (0) }) {
			// Recycling stops once the holder index is past the list shown, the one whose entries
			// the holders were given.
			if (t.GetComponent<StickerHolder>().GetNewHolderDesafioData () != null) {//viene de la API
				DesafiosData dA = rect.transform.GetChild (0).GetComponent<StickerHolder> ().GetNewHolderDesafioData ();
				rect.transform.GetChild (0).GetComponent<DesafioCard> ().SetInfo (dA);
			} else {//no hay mas cartas
				applyBottomDragLimit =	 true;
				print ("No More Stickers...");
				break;
			}
		}
	}

	/// <summary>
	/// The reverse of BringToBottom. It clears the end-of-list flag, moves the holder back by
	/// cards.Count, refreshes the card, and places the row one card height plus offset above the
	/// first row.
	/// </summary>
	private void BringToTop(RectTransform rect){

		applyBottomDragLimit = false;

		StickerHolder sH = rect.transform.GetChild (0).GetComponent<StickerHolder> ();

		sH.ModifyHolderID (-cards.Count);

		DesafiosData dD = rect.transform.GetChild (0).GetComponent<StickerHolder> ().GetNewHolderDesafioData ();

		rect.transform.GetChild (0).GetComponent<DesafioCard> ().SetInfo (dD);

		rect.anchoredPosition = rowContainer.transform.GetChild (0).GetComponent<RectTransform> ().anchoredPosition + (new Vector2 (0, rect.rect.height + offset));
		rect.transform.SetSiblingIndex (0);
	}



	//FILTROS
	public void ChangePhilter(string filtro){

		for (int a = 0; a < rowContainer.childCount; a++) {
			rowContainer.FindChild (a.ToString()).SetSiblingIndex (a);
		}
		for (int a = 0; a < cards.Count; a++) {
			cards [a].GetComponent<StickerHolder> ().ResetStickerHolder ();
			cards [a].GetComponent<StickerHolder> ().holderID = a;
		}
		// A world-space position set directly, not an anchored position, so the scroll clamps
		// correct y on the next Update.
		rowContainer.position = new Vector3 (-10, 0, 0);
		if (enviados) {
			switch (filtro) {
			case "ganados":
				SendInfoForEnviados (ganadosList);
				break;
			case "perdidos":
				SendInfoForEnviados (perdidosList);
				break;
			case "pendientes":
				SendInfoForEnviados (pendientesList);
				break;
			case "vencidos":
				SendInfoForEnviados (vencidosList);
				break;
			case "rechazados":
				SendInfoForEnviados (rechasadosList);
				break;
			case "todos":
				SendInfoForEnviados (enviadosList);
				break;
			default:
				SendInfoForEnviados(enviadosList);
				break;
			}
		} else if (recibidos) {
			switch (filtro) {
			case "ganados":
				SendInfoForRecibidos (ganadosList);
				break;
			case "perdidos":
				SendInfoForRecibidos (perdidosList);
				break;
			case "pendientes":
				SendInfoForRecibidos (pendientesList);
				break;
			case "vencidos":
				SendInfoForRecibidos (vencidosList);
				break;
			case "rechazados":
				SendInfoForRecibidos (rechasadosList);
				break;
			case "todos":
				SendInfoForRecibidos (recibidosList);
				break;
			default:
				SendInfoForRecibidos(recibidosList);
				break;
			}
		}
	}

	public void CleanUIPhilter(){
		for (int a = 0; a < myPhilters.Count; a++) {
			myPhilters [a].interactable = true;
		}
	}

	/// <summary>
	/// Starts two separate requests for the same challenge id. Handling their results happens
	/// elsewhere.
	/// </summary>
	public void BuscarPreguntas(DesafioCard card)
	{
		string theDesafioID = card.desafioID;
		Desafios.FetchPreguntas (theDesafioID);
		Desafios.FetchDesafioData (theDesafioID);
	}

	/// <summary>
	/// Copies the fetched challenge from Desafios.fD into the start-challenge manager, then shows
	/// the intro. Call it only after FetchDesafioData has filled fD.
	/// </summary>
	public void SetInfoWhenRespond(){
		FetchDesafio fD = Desafios.fD;
		sDM.desafianteID = fD.desafiante.id;
		sDM.desafioID = fD.id;//desafioID. Usado en: FinalizarDesafioMng
		sDM.figuID = fD.figurita_desafiante.id;
		sDM.figuIDToUse = fD.figurita_desafiado.id;//figuritaID. Usado en: RespondiendoDesafio
		sDM.figuNumToUse = fD.figurita_desafiado.number;//numeroFigu // USADO DATA.figuritaDesafiadoN
		sDM.nombre.text = fD.desafiado.username;
		sDM.numeroFigu.text = fD.figurita_desafiante.number;
		sDM.figuNumToUse = fD.figurita_desafiado.number;
		sDM.urlFigu = fD.figurita_desafiante.image;
		sDM.urlFiguToUse = fD.figurita_desafiado.image;//urlFigu //USADO DATA.figuritaDesafiadoU
		sDM.urlProfilePick = fD.desafiado.avatar;
		introEnfrentamientoMng.gameObject.SetActive (true);
	}

	public void ShowErrorMsj(){
		noFiguMsj.SetActive (true);
		IntroEnfrentamientoMng.ResetTimer ();
	}

	public void CancelarDesafio(){
		Desafios.CancelarDesafio ();
	}

	/// <summary>
	/// Of the three overloads, only this one records myFiguID. All of them show the loader and
	/// share one callback.
	/// </summary>
	public void SendAlbumInfo(DesafioCard dC){
		Loader.InstanceLoader ();
		myFiguID = dC.figuritaID;
		Request.DoOnServer ("api/v1/figuritas/fetchFiguritaData/"+myFiguID, true, FetchFiguDataCallback);
	}

	public void SendAlbumInfo(string id){
		Loader.InstanceLoader ();
		Request.DoOnServer ("api/v1/figuritas/fetchFiguritaData/"+id, true, FetchFiguDataCallback);
	}

	public void SendAlbumInfo(FinalizarDesafioMng fDM){
		Loader.InstanceLoader ();
		Request.DoOnServer ("api/v1/figuritas/fetchFiguritaData/"+fDM.figuID, true, FetchFiguDataCallback);
	}

	private string myFiguID;
	/// <summary>
	/// Two requests in a row: sticker data gives seccionId, and the section info gives the album
	/// id. The scene loads only if both succeed, and the loader is destroyed on every path.
	/// </summary>
	private void FetchFiguDataCallback(WWW www){
		if (string.IsNullOrEmpty (www.error)) {
			StickerData sD = new StickerData ();
			sD.userLikes = new List<string> ();

			JSONNode N = JSONNode.Parse (www.text);
			sD.albumId = N ["albumId"].AsInt;
			sD.id = N ["id"].AsInt;
			sD.number = N ["number"].AsInt;
			sD.imagen = N ["image"].Value;
			sD.likes = N ["likes"].AsInt;
			sD.commentsAmount = N ["comments"].AsInt;
			sD.favorite = N ["favorite"].AsBool;
			sD.pegada = N ["pegada"].AsBool;
			sD.pageId = N ["paginaId"].AsInt;
			sD.seccionId = N ["seccionId"].AsInt;

			// userLikes was set to an empty list above, so a sticker with no likes still gets a
			// non-null list.
			for (int y = 0; y < N ["userLikes"].Count; y++) {
				sD.userLikes.Add(N ["userLikes"][y].Value);
			}

			sD.count = N ["count"].AsInt;
			Request.DoOnServer ("api/v1/seccion/getInfoBySeccion/" + sD.seccionId.ToString (), true, (www2) => {
				if (string.IsNullOrEmpty(www2.error)) {
					string json2 = www2.text;

					// Hyphenated keys are renamed to underscores so JsonUtility can map them onto
					// C# field names, which cannot contain hyphens.
					json2 = json2.Replace ("-br", "_br");
					json2 = json2.Replace ("-es", "_es");

					SeccionInfo sec = JsonUtility.FromJson<SeccionInfo> (json2);
					// int.Parse throws a FormatException if the album field is not numeric, and
					// this path then skips DestroyLoader.
					int albumId = int.Parse(sec.seccion.album);

					// Coroutines on this object are stopped before the match lookup and the scene
					// change.
					StopAllCoroutines ();
					AlbumUI.FindMatchingSeccion (albumId, sD.seccionId);
					Loader.DestroyLoader();
					SceneManager.LoadScene ("Album");
				} else {
					Debug.LogError (www2.error);
					Loader.DestroyLoader();
				}
			});
		} else {
			Debug.LogError (www.error + www.text);
			Loader.DestroyLoader();
		}
	}

	/// <summary>
	/// Hands the stored id to InterfaceActions, opens the friend picker, and then clears the id, so
	/// this runs once per external request.
	/// </summary>
	public void DesafiarFiguritaExterno(){
		iActions.GetID (externalID);
		fetchAPD.SetActive (true);
		fetchAPD.GetComponent<FetchAmigosParaDesafiar> ().Initialize ();		
		externalID = string.Empty;
	}
		
	public void GetAllNotifications(int notificationPageNumber){
		
		Loader.InstanceLoader ();
		// The Content-Type header is cleared before this request, which affects what Request sends
		// with it.
		Request.SetHeader ("Content-Type", string.Empty);
		Request.DoOnServer ("api/v1/user/allNotifications/"+notificationPageNumber, true, CallbackGetAllNotifications);

	}

	private void CallbackGetAllNotifications(WWW www){
		bool newDesafio = false;

		if (string.IsNullOrEmpty (www.error)) {
			JSONNode ntfs = JSONNode.Parse (www.text);
			if(ntfs["notifications"].Count>0){
				// ND is sized from itemsPerPage, while the loop is bounded by the actual
				// notification count.
				NotificationData[] ND = new NotificationData[ntfs["itemsPerPage"].AsInt];
				for (int i = 0; i < ntfs["notifications"].Count; i++) {
					JSONNode data = ntfs ["notifications"] [i];
					NotificationData N = new NotificationData ();
					N.clase = data ["clase"].Value;
					// RoundtripKind keeps the kind of the timestamp (UTC or local) as written. A
					// malformed date throws here.
					N.date = DateTime.Parse (data ["date"].Value, null, System.Globalization.DateTimeStyles.RoundtripKind);
					N.id = data ["id"].AsInt;
					// Only the first unseen, unread challenge notification triggers a reset and
					// reload. The loop then breaks, so one reload happens per callback.
					if(N.clase== "notifications.desafios" && N.read==false && !notificationsIDLoaded.Contains(N.id)){
						notificationsIDLoaded.Add (N.id);
						newDesafio = true;
						DoResetAndReload (true);//@3 Function same than @1
						break;//Nos quedamos con la notificacion mas reciente encontrada
					}
				}
			}
		} else {
			Debug.LogError (www.error);
		}

		// The plain fill runs when no new challenge was found, including when the request failed,
		// so the list still loads on error.
		if(!newDesafio){
			FirstFill (service);//@1 Function same than @3
		}

		Loader.DestroyLoader ();
	}


}
