/*
 * Runs the intro screen of a challenge before its questions. Each time it is enabled it copies
 * data from StartDesafioMng and the logged-in User, loads the four images, sets the sticker
 * borders and rank badges, then starts a one-second countdown from 5. Once the count reaches zero
 * it checks the static preguntasLoaded flag each second. When the flag is true it activates the
 * questionnaire and stops the timer. The static field points at the instance that ran Awake last,
 * which is how the static ResetTimer reaches it.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class IntroEnfrentamientoMng : MonoBehaviour {

public Text timer;
public Text desafiadoNumeroFigu;
public Text desafianteNumeroFigu;
public Text nombreDesafiado;
public Text nombreDesafiante;

public string urlFiguDesafiante;
public string urlFiguDesafiado;

public string urlPickDesafiado;
public string urlPickDesafiante;

/// <summary>
/// Number text with a leading "#", e.g. "#12".
/// </summary>
public string desafiadoNumeroFiguToUse;

public string figuID;
public string figuIDDesafiado;


public string desafianteNumeroFiguToUse;

public GameObject desafiadoPick;
public GameObject desafiantePick;
public GameObject desafiadoFiguPick;
public GameObject desafianteFiguPick;
public GameObject cuestionario;

public StartDesafioMng sDM;

/// <summary>
/// Seconds left on the countdown; ResetTimer puts it back to 5.
/// </summary>
int time = 5;

UserDataUIFill uDUF;

public static IntroEnfrentamientoMng introEnfrentamientoMng;

/// <summary>
/// Gate for showing the questionnaire; ResetTimer clears it.
/// </summary>
public static bool preguntasLoaded;

public Image desafiadoBackRank;
public Image desafianteBackRank;

public RawImage desafiadoRank;
public RawImage desafianteRank;

public RawImage desafiadoBordeFigu;
public RawImage desafianteBordeFigu;

	void Awake () {
		introEnfrentamientoMng = this;
	}

	/// <summary>
	/// SetInfo must come first, since it sets figuIDDesafiado and figuID. It may already have
	/// requested the same ids, and a repeated reply only sets the same border again.
	/// </summary>
	void OnEnable () {
		uDUF = GameObject.Find("Canvas").GetComponent<UserDataUIFill>();
		SetInfo();
		FetchFiguInfo(figuIDDesafiado);
		FetchFiguInfo(figuID);
		// First tick at once, then one every second.
		InvokeRepeating("DoTimer",0,1);
	}

	/// <summary>
	/// Throws if no instance has run Awake yet, because the static field would be null.
	/// </summary>
	public static void ResetTimer () {
		introEnfrentamientoMng.CancelInvoke("DoTimer");
		introEnfrentamientoMng.time = 5;
		preguntasLoaded = false;
	}
	/// <summary>
	/// Trace: the ticks show 5, 4, 3, 2, 1. From the sixth tick on, each tick only checks
	/// preguntasLoaded until it is true.
	/// </summary>
	void DoTimer () {
		if(time>0){
			timer.text = "..."+time.ToString()+"...";
			time--;
		}else{
			if(preguntasLoaded){
				cuestionario.SetActive(true);
				time = 0;
				ResetTimer();
			}
		}
	}

	void FetchFiguInfo (string id) {
		Request.DoOnServer("api/v1/figuritas/fetchFiguritaData/" + id, true, FetchFiguDataCallback);
	}

	/// <summary>
	/// Both requests share this callback; the reply's id decides which border to set. Replies with
	/// an error are ignored.
	/// </summary>
	void FetchFiguDataCallback (WWW www) {
		if(string.IsNullOrEmpty(www.error)){
			var dataObj = JSONNode.Parse(www.text);
			int probability = dataObj["probability"].AsInt;
			int id = dataObj["id"].AsInt;
			// This is a string comparison, so a stored id such as "042" would not match the parsed
			// 42.
			if(id.ToString() == figuIDDesafiado) {
				switch (probability.ToString()) {
	                case "0" :
	                desafiadoBordeFigu.texture = Resources.Load("B_luna") as Texture;
	                break;
	                case "1" :
	                desafiadoBordeFigu.texture = Resources.Load("B_bronce") as Texture;
	                break;
	                case "2" :
	                desafiadoBordeFigu.texture = Resources.Load("B_plata") as Texture;
	                break;
	                case "3":
	                desafiadoBordeFigu.texture = Resources.Load("B_oro") as Texture;
	                break;
	            }
			}
			if(id.ToString() == figuID) {
				switch (probability.ToString()) {
	                case "0" :
	                desafianteBordeFigu.texture = Resources.Load("B_luna") as Texture;
	                break;
	                case "1" :
	                desafianteBordeFigu.texture = Resources.Load("B_bronce") as Texture;
	                break;
	                case "2" :
	                desafianteBordeFigu.texture = Resources.Load("B_plata") as Texture;
	                break;
	                case "3":
	                desafianteBordeFigu.texture = Resources.Load("B_oro") as Texture;
	                break;
	            }
			}
		}
	}

	/// <summary>
	/// The challenged player is the logged-in user; the challenger's data comes from sDM.
	/// </summary>
	void SetInfo () { //imagenes y texto antes de responder preguntas
		figuID = sDM.figuID;
		nombreDesafiante.text = sDM.nombre.text;
		nombreDesafiado.text = User.data.username;
		desafianteNumeroFigu.text = sDM.numeroFigu.text;
		desafianteNumeroFiguToUse = "#"+sDM.numeroFigu.text;
		desafiadoNumeroFiguToUse = "#"+sDM.figuNumToUse;
		desafiadoNumeroFigu.text = "#"+sDM.figuNumToUse;
		urlFiguDesafiado = Request.server+sDM.urlFiguToUse;
		figuIDDesafiado = sDM.figuIDToUse;
		urlFiguDesafiante = Request.server+sDM.urlFigu;
		urlPickDesafiante = Request.server+sDM.urlProfilePick;
		urlPickDesafiado = Request.server+User.data.image;

		// The border is fetched only when the chosen sticker carried no probability; otherwise it
		// is mapped straight away.
		if(sDM.probabilityFiguDesafiado == null || sDM.probabilityFiguDesafiado == string.Empty){
			introEnfrentamientoMng.FetchFiguInfo(figuIDDesafiado);
		}else{
			switch (sDM.probabilityFiguDesafiado) {
	                case "0" :
	                desafiadoBordeFigu.texture = Resources.Load("B_luna") as Texture;
	                break;
	                case "1" :
	                desafiadoBordeFigu.texture = Resources.Load("B_bronce") as Texture;
	                break;
	                case "2" :
	                desafiadoBordeFigu.texture = Resources.Load("B_plata") as Texture;
	                break;
	                case "3":
	                desafiadoBordeFigu.texture = Resources.Load("B_oro") as Texture;
	                break;
	            }
		}

		if(sDM.probabilityFiguDesasfiante == null || sDM.probabilityFiguDesasfiante == string.Empty){
			introEnfrentamientoMng.FetchFiguInfo(figuID);
		}else{
			switch (sDM.probabilityFiguDesasfiante) {
	                case "0" :
	                desafianteBordeFigu.texture = Resources.Load("B_luna") as Texture;
	                break;
	                case "1" :
	                desafianteBordeFigu.texture = Resources.Load("B_bronce") as Texture;
	                break;
	                case "2" :
	                desafianteBordeFigu.texture = Resources.Load("B_plata") as Texture;
	                break;
	                case "3":
	                desafianteBordeFigu.texture = Resources.Load("B_oro") as Texture;
	                break;
	            }
		}

		if(urlFiguDesafiado != string.Empty){
			uDUF.DoSetImage(urlFiguDesafiado,desafiadoFiguPick);
		}
		if(urlFiguDesafiante != string.Empty){
			uDUF.DoSetImage(urlFiguDesafiante,desafianteFiguPick);
		}
		if(urlPickDesafiante != string.Empty){
			uDUF.DoSetImage(urlPickDesafiante,desafiantePick);
		}
		if(urlPickDesafiado != string.Empty){
			uDUF.DoSetImage(urlPickDesafiado,desafiadoPick);
		}
		// Only bronce, plata, oro and luna change the badge; any other rank leaves the previous
		// texture and colour.
		string rankDesafiado = User.data.jerarquiaDesafios;
		if (rankDesafiado == "bronce") {
			desafiadoRank.texture = Resources.Load("bronce") as Texture;
			desafiadoBackRank.color = new Color(0.73f,0.55f,0.30f);
		}
		if (rankDesafiado == "plata") {
			desafiadoRank.texture = Resources.Load("plata") as Texture;
			desafiadoBackRank.color = Color.grey;
		}
		if (rankDesafiado == "oro") {
			desafiadoRank.texture = Resources.Load("oro") as Texture;
			desafiadoBackRank.color = new Color(1,0.77f,0.27f);
		}
		if (rankDesafiado == "luna") {
			desafiadoRank.texture = Resources.Load("luna") as Texture;
			desafiadoBackRank.color = Color.cyan;
		}
		// This is the rank that StartDesafioMng.SetInfo received for the challenger.
		string rank = sDM.myRank;
		if (rank == "bronce") {
			desafianteRank.texture = Resources.Load("bronce") as Texture;
			desafianteBackRank.color = new Color(0.73f,0.55f,0.30f);
		}
		if (rank == "plata") {
			desafianteRank.texture = Resources.Load("plata") as Texture;
			desafianteBackRank.color = Color.grey;
		}
		if (rank == "oro") {
			desafianteRank.texture = Resources.Load("oro") as Texture;
			desafianteBackRank.color = new Color(1,0.77f,0.27f);
		}
		if (rank == "luna") {
			desafianteRank.texture = Resources.Load("luna") as Texture;
			desafianteBackRank.color = Color.cyan;
		}
	}





}
