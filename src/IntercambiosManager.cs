/*
 * Shows a player's sticker trades as a recycling scroll list, split into a sent tab and a received
 * tab. FirstFill resets the rows and asks Intercambios for one tab. The matching FirstFillCallback
 * then copies Intercambios' dictionary, sorts each entry into a full list and a per-status list,
 * and hands the list shown to every card's StickerHolder. Update keeps the rows inside drag limits
 * and, when allowLoop is set, moves the row leaving one edge to the other, stepping its holder
 * through the data. ChangePhilter shows a per-status list for whichever tab the enviados and
 * recibidos flags mark, while other methods open the album at a sticker's section, start an
 * external trade or reload on a new trade notification.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Globalization;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SimpleJSON;

public class IntercambiosManager : MonoBehaviour {

	/// <summary>
	/// Row cards, taken in Start from the first child of each rowContainer child when left empty in
	/// the inspector; after each reset, card i has holderID i.
	/// </summary>
	public List<Transform> cards = new List<Transform>();
	/// <summary>
	/// Each fetch fills enviadosList or recibidosList with every entry of its tab, but both tabs
	/// share the four status lists, so those hold whichever tab was fetched last.
	/// </summary>
	public List<IntercambiosData> enviadosList = new List<IntercambiosData>();
	public List<IntercambiosData> recibidosList = new List<IntercambiosData>();
	public List<IntercambiosData> concretadosList = new List<IntercambiosData>();
	public List<IntercambiosData> pendientesList = new List<IntercambiosData>();
	public List<IntercambiosData> vencidosList = new List<IntercambiosData>();
	public List<IntercambiosData> rechasadosList = new List<IntercambiosData>();

	/// <summary>
	/// After a callback these reference Intercambios' own dictionaries, so FirstFill's Clear
	/// empties those same objects until Intercambios assigns new ones.
	/// </summary>
	public Dictionary<int, IntercambiosData> enviadoDictionary = new Dictionary<int, IntercambiosData>();
	public Dictionary<int, IntercambiosData> recibiosDictionary = new Dictionary<int, IntercambiosData>();

	public string service;
	public GameObject enviadoErrorMsj;
	public GameObject goodMsj;
	public GameObject noFiguMsj;
	/// <summary>
	/// Consumed once by FirstFill to start a trade with that id; IntercambiarFiguritaExterno
	/// empties it afterwards.
	/// </summary>
	public static string externalID = string.Empty;
	/// <summary>
	/// Empties Intercambios' dictionaries and the local lists; rechasadosList is cleared by the
	/// next fetch instead.
	/// </summary>
	public void ClearIntercambios(){
		Intercambios.CleanDisctionarys();
		enviadosList.Clear();
		recibidosList.Clear();
		concretadosList.Clear();
		pendientesList.Clear();
		vencidosList.Clear();
	}

	//VARIABLES PARA EL CLON
	int holderCount;
	bool slideAllTheWayToTheTop;
	bool slideDone;
	int stickerCount;
	int serverResponsePending;
	public RectTransform rowContainer;
	public GameObject topRow;
	public GameObject BottomRow;
	public GameObject topLimit;
	public GameObject BottomLimit;
	public GameObject lista;
	public GameObject noLista;
	public ScrollRect scrollR;
	/// <summary>
	/// Mark the tab FirstFill last requested; ChangePhilter reads them to pick the lists and shows
	/// nothing when neither is set.
	/// </summary>
	bool enviados,recibidos;
	public StartDesafioMng sDM;
	public IntroEnfrentamientoMng introEnfrentamientoMng;
	public Text noCardsMsjText;
	public GameObject fetchAPD;
	InterfaceActions iActions;
	public Button filtroEnviados,filtroRecibidos,filtroTodos;
	/// <summary>
	/// Filter to reapply after the received list is fetched, set through SetNewFilterAfterExchange;
	/// empty means none.
	/// </summary>
	string myFilter = string.Empty;
	public List<Button> myPhilters = new List<Button>();
	/// <summary>
	/// Passed to the next Intercambios fetch, then cleared by FirstFill right after.
	/// </summary>
	bool reset;
	string myFiguID;
	/// <summary>
	/// Ids of trade notifications that already caused a reload, so each one reloads at most once.
	/// </summary>
	List<int> notificationsIDLoaded = new List<int>();
	/// <summary>
	/// Captured when the component is created and not refreshed afterwards.
	/// </summary>
	DateTime today = System.DateTime.Now;


	public void Start () {
		// Only when the inspector list is empty, so cards keeps one entry per row in row order.
		if(cards.Count <= 0){
			for (int i = 0; i < rowContainer.childCount; i++) {
				cards.Add(rowContainer.GetChild(i).GetChild(0));
			}
		}

		// A SERVICE preference acts as a one-shot request: it is read, overwritten with "VACIO"
		// and saved, so the next Start falls back to the inspector value. The button of the tab
		// being opened is disabled, which DoResetAndReload later reads as the current tab.
		if(PlayerPrefs.HasKey("SERVICE") && PlayerPrefs.GetString("SERVICE").CompareTo("VACIO") != 0 && !string.IsNullOrEmpty(PlayerPrefs.GetString("SERVICE"))){
			service = PlayerPrefs.GetString("SERVICE");
			PlayerPrefs.SetString("SERVICE","VACIO");
			PlayerPrefs.Save();
			// Any value other than "enviados" disables the received button.
			if(service.CompareTo("enviados") == 0){
				filtroEnviados.interactable = false;
				filtroRecibidos.interactable = true;
			}else{
				filtroEnviados.interactable = true;
				filtroRecibidos.interactable = false;
			}
		}
		// Must be set before FirstFill, which may start an external trade through iActions.
		iActions = GetComponent<InterfaceActions>();
		FirstFill(service);
	}

	public void SetNoCardMsj(string n){
		switch (n) {
		case "todos":
			noCardsMsjText.text = "nuevos";
			break;
		case "concretados":
			noCardsMsjText.text = "concretados";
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

	/// <summary>
	/// Exactly one of the two messages is active: good on true, error on false.
	/// </summary>
	public void SetMsj(bool state){
		if(!state){
			enviadoErrorMsj.SetActive(true);
			goodMsj.SetActive(false);
		}else{
			enviadoErrorMsj.SetActive(false);
			goodMsj.SetActive(true);
		}
	}

	public void DoReset(bool res){
		reset = res;
		ClearIntercambios();
	}

	public void DoResetAndReload(bool res){
		reset = res;
		ClearIntercambios();
		if(!filtroRecibidos.interactable){
			FirstFill("recibidos");
		}else if(!filtroEnviados.interactable){
			FirstFill("enviados");
		}

		CleanUIPhilter();
		ChangePhilter("todos");
		filtroTodos.interactable = false;
	}

	public void CallbackRechazar(){
		DoResetAndReload(true);
	}

	public void FirstFill(string service){
		enviadoDictionary.Clear();
		recibiosDictionary.Clear();
		// Rows are named by their starting index, so finding "0", "1" and so on and restoring that
		// sibling order undoes the reordering done by the scroll loop.
		for (int i = 0; i < rowContainer.childCount; i++) {
			rowContainer.FindChild(i.ToString()).SetSiblingIndex(i);
		}
		// Holder IDs restart at the row index so the first row shows entry 0 again.
		for (int i = 0; i < cards.Count; i++) {
			cards[i].GetComponent<StickerHolder>().ResetStickerHolder();
			cards[i].GetComponent<StickerHolder>().holderID = i;
		}
		// Any other service requests nothing and leaves both flags as they were.
		switch (service) {
		case "enviados":
			Intercambios.IntercambiosEnviados(reset);
			enviados = true;
			recibidos = false;
			break;
		case "recibidos":
			Intercambios.AllRecibidos(reset);
			recibidos = true;
			enviados = false;
			break;
		}
		reset = false;
		if(externalID != string.Empty && externalID != null){
			IntercambiarFiguritaExterno();
		}
	}


	#region ENVIADOS
	/// <summary>
	/// Called once Intercambios holds the sent trades.
	/// </summary>
	public void FirstFillCallbackForEnviados(){
		enviadoDictionary =  Intercambios.enviadoDictionary;
		FetchInfoForEnviados();
	}

	void FetchInfoForEnviados(){
		concretadosList.Clear ();
		enviadosList.Clear();
		pendientesList.Clear();
		rechasadosList.Clear();
		vencidosList.Clear();
		// Each entry is copied into a new IntercambiosData, so the source dictionary's objects are
		// not changed.
		foreach (KeyValuePair<int, IntercambiosData> g in enviadoDictionary){
			IntercambiosData tempIC = new IntercambiosData();
			string date = g.Value.createdAt;
			// For display, a -0300 suffix is removed and the T between date and time becomes a
			// space; other offsets stay in the text.
			date = date.Replace("-0300",string.Empty);
			tempIC.createdAt = date.Replace("T"," ");
			tempIC.figuritaSolicitadoData = g.Value.figuritaSolicitadoData;
			tempIC.figuritaSolicitanteData = g.Value.figuritaSolicitanteData;
			tempIC.figuritaSolicitadoId = g.Value.figuritaSolicitadoId;
			tempIC.intercambioId = g.Value.intercambioId;
			tempIC.solicitanteBasicData = g.Value.solicitanteBasicData;
			tempIC.solicitadoBasicData = g.Value.solicitadoBasicData;
			tempIC.solicitanteId = g.Value.solicitanteId;
			tempIC.statusDescription = g.Value.statusDescription;
			tempIC.status = g.Value.status;
			// Underscores in the status text become spaces, overwriting the plain copy taken
			// above.
			tempIC.statusDescription = g.Value.statusDescription.Replace("_"," ");
			// Status "0" to "3" go to the pendientes, concretados, rechazados and vencidos lists;
			// any other status is kept only in the full list.
			switch (tempIC.status){
			case("0"):
				pendientesList.Add (tempIC);
				break;
			case("1"):
				concretadosList.Add (tempIC);
				break;
			case("2"):
				rechasadosList.Add (tempIC);
				break;
			case("3"):
				vencidosList.Add (tempIC);
				break;
			}
			enviadosList.Add (tempIC);
		}
		SendInfoForEnviados(enviadosList);
	}

	public void SetNewFilterAfterExchange(string filtro){
		myFilter = filtro;
	}

	public void SendInfoForEnviados(List<IntercambiosData> trades){
		// The scroll limit and the bottom clamp start again for the list now shown. The limit is one
		// row pitch (card height plus offset) per entry beyond the first: height 100, offset 10 and
		// 5 trades give 440; an empty list makes it negative.
		bottomLimitVal = (cards[0].GetComponent<RectTransform>().rect.height + offset) * (trades.Count - 1);
		applyBottomDragLimit = false;
		if(trades.Count > 0){
			noLista.SetActive(false);
			lista.SetActive(true);
			// Every card's holder is handed every trade with its index, then each card shows the
			// entry its holder returns for its current ID.
			for (int i  = 0; i < cards.Count;i++){
				for(int j = 0; j < trades.Count;j++){
					cards[i].GetComponent<StickerHolder>().SetHolderIntercambiosData(j,trades[j]);
				}
				cards[i].GetComponent<IntercambioCard>().SetInfo(cards[i].GetComponent<StickerHolder>().GetNewHolderIntercambioData());
			}
		}else{
			lista.SetActive(false);
			noLista.SetActive(true);
		}
	}

	/// <summary>
	/// Shows the loader for two seconds before applying myFilter.
	/// </summary>
	IEnumerator SetMyFilter(){
		Loader.InstanceLoader();
		yield return new WaitForSeconds(2f);
		ChangePhilter(myFilter);
		Loader.DestroyLoader();
	}


	#endregion

	#region RECIBIDOS
	/// <summary>
	/// recibidosList is cleared here because FetchInfoForRecibidos does not clear it itself.
	/// </summary>
	public void FirstFillCallbackForRecibidos(){
		recibidosList.Clear();
		recibiosDictionary = Intercambios.recibidosDictionary;
		FetchInfoForRecibidos();
	}

	public void FetchFigusADesafiar(){
		Intercambios.FetchFiguritaAIntercambiar();
	}
		
	void FetchInfoForRecibidos(){
		concretadosList.Clear();
		pendientesList.Clear();
		rechasadosList.Clear();
		vencidosList.Clear();
		foreach (KeyValuePair<int, IntercambiosData> g in recibiosDictionary){
			IntercambiosData tempIC = new IntercambiosData();
			string date = g.Value.createdAt;
			date = date.Replace("-0300",string.Empty);
			tempIC.createdAt = date.Replace("T"," ");
			tempIC.figuritaSolicitadoData = g.Value.figuritaSolicitadoData;
			tempIC.figuritaSolicitanteData = g.Value.figuritaSolicitanteData;
			tempIC.figuritaSolicitadoId = g.Value.figuritaSolicitadoId;
			tempIC.intercambioId = g.Value.intercambioId;
			tempIC.solicitanteBasicData = g.Value.solicitanteBasicData;
			tempIC.solicitadoBasicData = g.Value.solicitadoBasicData;
			tempIC.solicitanteId = g.Value.solicitanteId;
			tempIC.statusDescription = g.Value.statusDescription;
			tempIC.status = g.Value.status;
			tempIC.statusDescription = g.Value.statusDescription.Replace("_"," ");
			switch (tempIC.status){
			case("0"):
				pendientesList.Add (tempIC);
				break;
			case("1"):
				concretadosList.Add (tempIC);
				break;
			case("2"):
				rechasadosList.Add (tempIC);
				break;
			case("3"):
				vencidosList.Add (tempIC);
				break;
			}
			recibidosList.Add (tempIC);
		}
		if(myFilter != string.Empty){
			ChangePhilter(myFilter);
		}
		SendInfoForRecibidos(recibidosList);
	}

	public void SendInfoForRecibidos(List<IntercambiosData> trades){
		bottomLimitVal = (cards[0].GetComponent<RectTransform>().rect.height + offset) * (trades.Count - 1);
		applyBottomDragLimit = false;
		if(trades.Count > 0){
			noLista.SetActive(false);
			lista.SetActive(true);
			for (int i  = 0; i < cards.Count; i++){
				for(int j = 0; j < trades.Count; j++){
					cards[i].GetComponent<StickerHolder>().SetHolderIntercambiosData(j,trades[j]);
				}
				cards[i].GetComponent<IntercambioCard>().SetInfo(cards[i].GetComponent<StickerHolder>().GetNewHolderIntercambioData());
			}
		}else{
			lista.SetActive(false);
			noLista.SetActive(true);
		}
	}
	#endregion

	#region DRAG_CORRECTION

	void Update () {
		CheckRowPos ();
		// Each frame moves a fraction of the remaining distance toward y 0: at 60 frames per
		// second deltaTime * 8 is about 0.13, so from y 300 the first frame lands near 260. The
		// slide ends once y drops below 10 and sets slideDone.
		if(slideAllTheWayToTheTop){
			rowContainer.anchoredPosition =	Vector2.Lerp(rowContainer.anchoredPosition,new Vector2(rowContainer.anchoredPosition.x,0),Time.deltaTime * 8);
			if(rowContainer.anchoredPosition.y < 10){
				slideAllTheWayToTheTop = false;
				slideDone = true;
			}
		}
	}

	/// <summary>
	/// Top and bottom rows are read from sibling order each frame; BringToBottom and BringToTop
	/// change that order, so these follow the recycling.
	/// </summary>
	void CheckRowPos () {
		topRow = rowContainer.transform.GetChild (0).gameObject;
		BottomRow = rowContainer.transform.GetChild (rowContainer.childCount - 1).gameObject;
		ScrollUpdate ();
	}
	#endregion

	#region SCROLL
	public float offset;
	bool applyBottomDragLimit;
	public bool allowLoop;
	public float bottomLimitVal;

	public void ScrollUpdate(){
		//DRAG LIMITS
		if(rowContainer.anchoredPosition.y < 0){
			rowContainer.anchoredPosition = new Vector2 (rowContainer.anchoredPosition.x,0);
		}else if(rowContainer.anchoredPosition.y > bottomLimitVal && applyBottomDragLimit){
			rowContainer.anchoredPosition = new Vector2 (rowContainer.anchoredPosition.x,bottomLimitVal);
		}



		//LOOP
		if (allowLoop) {
			if (topRow.transform.position.y > topLimit.transform.position.y) {
				BringToBottom (topRow.GetComponent<RectTransform> ());
			} else if (BottomRow.transform.position.y < BottomLimit.transform.position.y) {
				BringToTop (BottomRow.GetComponent<RectTransform> ());
			}
		}
	}

	void BringToBottom(RectTransform rect){
		// Once the end has been reached, no more rows go down until BringToTop lifts the flag.
		if(applyBottomDragLimit){return;}
		// The holder gets the card count, the step a row takes through the data when it wraps;
		// BringToTop passes its negative.
		rect.transform.GetChild(0).
		GetComponent<StickerHolder> ().ModifyHolderID (cards.Count);
		// Placed one pitch below the current last row: with height 100 and offset 10, a last row
		// at y -330 puts this one at -440.
		rect.anchoredPosition = rowContainer.transform.GetChild
		(rowContainer.childCount - 1).GetComponent<RectTransform> ().anchoredPosition -
		new Vector2 (0, rect.rect.height + offset);
		rect.transform.SetSiblingIndex(rowContainer.transform.childCount - 1);
		// The loop runs over a single transform, so break just leaves it; when the holder has no
		// entry, the row stays moved but keeps its old content.
		foreach(Transform t in new Transform[]{rect.transform.GetChild(0)}){
			int n = t.GetComponent<StickerHolder>().holderID;
			// The end of the data is the end of the list shown, the one whose entries the holders
			// were given.
			if (t.GetComponent<StickerHolder> ().GetNewHolderIntercambioData () != null){
				IntercambiosData iD = rect.transform.GetChild(0).GetComponent<StickerHolder> ().GetNewHolderIntercambioData ();
				rect.transform.GetChild(0).GetComponent<IntercambioCard> ().SetInfo(iD);
			}else{
				applyBottomDragLimit = true;
				print("No More Stickers...");
				break;
			}
		}
	}

	void BringToTop(RectTransform rect){
		// Moving a row up means the list is no longer at its end, so the bottom clamp is lifted.
		applyBottomDragLimit = false;
		StickerHolder sH = rect.transform.GetChild (0).GetComponent<StickerHolder> ();
		sH.ModifyHolderID (-cards.Count);
		IntercambiosData iD = rect.transform.GetChild(0).GetComponent<StickerHolder> ().GetNewHolderIntercambioData ();
		rect.transform.GetChild(0).GetComponent<IntercambioCard> ().SetInfo(iD);
		// Placed one pitch above the current first row and made the first sibling, mirroring
		// BringToBottom.
		rect.anchoredPosition = rowContainer.transform.GetChild
		(0).GetComponent<RectTransform> ().anchoredPosition + new Vector2 (0, rect.rect.height + offset);
		rect.transform.SetSiblingIndex(0);
	}
	#endregion

	public void ChangePhilter(string filtro){
		for (int i = 0; i < rowContainer.childCount; i++) {
			rowContainer.FindChild(i.ToString()).SetSiblingIndex(i);
		}
		for (int i = 0; i < cards.Count; i++) {
			cards[i].GetComponent<StickerHolder>().ResetStickerHolder();
			cards[i].GetComponent<StickerHolder>().holderID = i;
		}
		// Rows and holders are reset as in FirstFill before the container is moved back to world
		// position (-10, 0, 0).
		rowContainer.position = new Vector3(-10,0,0);
		// enviados is checked first; an unknown filter shows the tab's full list.
		if(enviados){
			switch (filtro) {
			case ("concretados"):
				SendInfoForEnviados(concretadosList);
				break;
			case ("pendientes"):
				SendInfoForEnviados(pendientesList);
				break;
			case ("vencidos"):
				SendInfoForEnviados(vencidosList);
				break;
			case("rechazados"):
				SendInfoForEnviados(rechasadosList);
				break;
			case("todos"):
				SendInfoForEnviados(enviadosList);
				break;
		default:
				SendInfoForEnviados(enviadosList);
				break;
			}
		}else if(recibidos){
			switch (filtro) {
			case ("concretados"):
				SendInfoForRecibidos(concretadosList);
				break;
			case ("pendientes"):
				SendInfoForRecibidos(pendientesList);
				break;
			case ("vencidos"):
				SendInfoForRecibidos(vencidosList);
				break;
			case("rechazados"):
				SendInfoForRecibidos(rechasadosList);
				break;
			case("todos"):
				SendInfoForRecibidos(recibidosList);
				break;
			default:
				SendInfoForRecibidos(recibidosList);
				break;
			}
		}
	}

	#region CLEAN_UI_AND_ACTIVE_SELECTABLES

	/// <summary>
	/// Enables every filter button; DoResetAndReload then disables filtroTodos.
	/// </summary>
	public void CleanUIPhilter(){
		for (int i = 0; i < myPhilters.Count; i++) {
			myPhilters[i].interactable = true;
		}
	}
	#endregion

	public void ShowErrorMsj (){
		noFiguMsj.SetActive (true);
		IntroEnfrentamientoMng.ResetTimer ();
	}

	public void CancelarDesafio(){
		Desafios.CancelarDesafio ();
	}

	/// <summary>
	/// All three overloads request the same sticker data and share FetchFiguDataCallback; they
	/// differ only in where the id comes from, and only this one stores it in myFiguID.
	/// </summary>
	public void SendAlbumInfo(IntercambioCard iC){
		Loader.InstanceLoader ();
		myFiguID = iC.figuritaID;
		Request.DoOnServer("api/v1/figuritas/fetchFiguritaData/" + myFiguID, true, FetchFiguDataCallback);
	}

	public void SendAlbumInfo(string id){
		Loader.InstanceLoader ();
		Request.DoOnServer("api/v1/figuritas/fetchFiguritaData/" + id,true,FetchFiguDataCallback);
	}

	public void SendAlbumInfo(FinalizarIntercambioMng fIM){
		Loader.InstanceLoader ();
		Request.DoOnServer ("api/v1/figuritas/fetchFiguritaData/" + fIM.figuID2, true, FetchFiguDataCallback);
	}

	/// <summary>
	/// The sticker JSON is read into a StickerData whose seccionId drives a second request for its
	/// section; only success of both requests leaves this scene for "Album".
	/// </summary>
	void FetchFiguDataCallback(WWW www){
		if(string.IsNullOrEmpty(www.error)){
			StickerData sD = new StickerData();
			sD.userLikes = new List<string>();
			JSONNode N = JSONNode.Parse(www.text);
			sD.albumId = N["albumId"].AsInt;
			sD.id = N["id"].AsInt;
			sD.number = N["number"].AsInt;
			sD.imagen = N["image"].Value;
			sD.likes = N["likes"].AsInt;
			sD.commentsAmount = N["comments"].AsInt;
			sD.favorite = N["favorite"].AsBool;
			sD.pegada = N["pegada"].AsBool;
			sD.pageId = N["paginaId"].AsInt;
			sD.seccionId = N["seccionId"].AsInt;
			for(int i = 0; i < N["userLikes"].Count; i++){
				sD.userLikes.Add(N["userLikes"][i].Value);
			}
			sD.count = N["count"].AsInt;
			Request.DoOnServer("api/v1/seccion/getInfoBySeccion/" + sD.seccionId.ToString(), false,
				delegate(WWW www2 ) {
					if(string.IsNullOrEmpty(www2.error)){
						string temp2 = www2.text;
						// JsonUtility matches keys to field names and C# names cannot contain '-',
						// so keys ending in -br or -es are renamed with underscores; the
						// replacement covers the whole text, values included.
						temp2 = temp2.Replace("-br","_br");
						temp2 = temp2.Replace("-es","_es");
						SeccionInfo sI = JsonUtility.FromJson<SeccionInfo>(temp2);
						// int.Parse throws if album is not a whole number.
						int albumId = int.Parse(sI.seccion.album);
						// Coroutines on this component stop before AlbumUI is pointed at the
						// section and the scene loads.
						StopAllCoroutines();
						AlbumUI.FindMatchingSeccion(albumId,sD.seccionId);
						Loader.DestroyLoader();
						SceneManager.LoadScene("Album");
					}else{
						Debug.LogError(www2.error);
						Loader.DestroyLoader();
					}
				}
			);
		}else{
			// Each failure path closes the loader opened by SendAlbumInfo.
			Debug.LogError(www.error + www.text);
			Loader.DestroyLoader();
		}
	}

	public void IntercambiarFiguritaExterno(){
		iActions.GetID(externalID);
		fetchAPD.SetActive(true);
		fetchAPD.GetComponent<FetchAmigosParaIntercambiar>().Initialize();
		// Cleared so the next FirstFill does not open the same trade again.
		externalID = string.Empty;
	}

	public void GetAllNotifications(int notificationPageNumber){
		// The Content-Type header is set to empty before this request.
		Request.SetHeader("Content-Type",string.Empty);
		Request.DoOnServer("api/v1/user/allNotifications/" + notificationPageNumber.ToString(),true,CallbackGetAllNotifications);
	}
		
	void CallbackGetAllNotifications(WWW www){
		if(string.IsNullOrEmpty(www.error)){
			JSONNode n = JSONNode.Parse(www.text);
			// Only "notifications.intercambios" entries not seen before, whose day of the month
			// matches today's, count. The first such entry records its id, reloads the list and
			// ends the loop, so one page causes at most one reload.
			if (n["notifications"].Count > 0) {
				NotificationData[] notificationData = new NotificationData[n["itemsPerPage"].AsInt];
				for(int i = 0; i < n["notifications"].Count ; i++){
					JSONNode notificationNode = n["notifications"][i];
					NotificationData notification = new NotificationData();
					notification.clase = notificationNode["clase"].Value;
					notification.date = DateTime.Parse(notificationNode["date"].Value,null,DateTimeStyles.RoundtripKind);
					notification.id = notificationNode["id"].AsInt;
					if(notification.clase == "notifications.intercambios" && notification.date.Day == today.Day && !notificationsIDLoaded.Contains(notification.id)){
						notificationsIDLoaded.Add(notification.id);
						DoResetAndReload(true);
						break;
					}
				}
			}
		}else{
			Debug.LogError(www.error);
		}
	}
}
