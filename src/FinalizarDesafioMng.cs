/*
 * Shows the outcome popup of a finished challenge. FillInfo has to run before SetInfo, which reads
 * the stored challenge data. SetInfo compares the winner id with the logged-in user. A win shows
 * only the challenged sticker and checks achievements. A loss shows both stickers, each framed by
 * a border chosen from its probability code. The panel is shown and hidden by scaling its
 * RectTransform to one or zero. Awake stores the instance in the static field.
 */
using UnityEngine;
using UnityEngine.UI;
using ExifLib;
using UnityEngine.Networking;

public class FinalizarDesafioMng : MonoBehaviour {

	public Text winOrLose;
	public Text figuNum;
	public Text figuNum2;
	public GameObject figu;
	public GameObject win;
	public GameObject lose;
	public GameObject figu2;
	public GameObject figu2Holder;
	public string url;
	public string url2;
	public string figuID;
	public string figuID2;
	public UserDataUIFill userDataUIfill;


	/// <summary>
	/// Holds whichever instance ran Awake last.
	/// </summary>
	public static FinalizarDesafioMng instance;

	public DesafiosManager dM;

	public RawImage border;
	public RawImage border2;

	DesafiosData desafioData;

	public string desafioElegidoID;

	private void Awake () {
		instance = this;
	}

	public void FillInfo (DesafiosData dD) {
		// SetInfo dereferences this, so calling SetInfo before FillInfo throws.
		desafioData = dD;
	}


	public void SetInfo (FinalizarDesafio fD) {
		//POP UP DESAFIO

		if(fD.ganador != fD.perdedor){
			GetComponent<RectTransform>().localScale = Vector3.one;
			if(fD.ganador == User.data.id)
			{ //si gane muestra triunfo, sino muestra perdida
				win.SetActive(true);
				lose.SetActive(false);
				figu2Holder.SetActive(false);
				url = desafioData.figuritaDesafiadoData.image;
	            figuID = desafioData.figuritaDesafiadoData.id;
	            figuNum.text = desafioData.figuritaDesafiadoData.number;
				// Code "0" picks B_luna, "1" B_bronce, "2" B_plata and "3" B_oro; any other code
				// keeps the previous border texture.
				switch (desafioData.figuritaDesafiadoData.probability) {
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
				winOrLose.text = "Ganaste el desafio!!";
				userDataUIfill.DoSetImage(Request.server+url,figu);
				ProgressDataManager.CheckForAchievementsUpdate();
			}else{//si perdi lo mismo pero con dos figus para atrás
				win.SetActive(false);
				lose.SetActive(true);
				// On a loss, the second holder also shows the challenger's sticker next to the
				// challenged one.
				figu2Holder.SetActive(true);
				url = desafioData.figuritaDesafiadoData.image;
	            figuID = desafioData.figuritaDesafiadoData.id;
	            figuNum.text = desafioData.figuritaDesafiadoData.number;
				switch (desafioData.figuritaDesafiadoData.probability) {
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
				// The challenger's sticker gets the same code-to-border mapping, applied to
				// border2.
				url2 = desafioData.figuritaDesafianteData.image;
	            figuID2 = desafioData.figuritaDesafianteData.id;
	            figuNum2.text = desafioData.figuritaDesafianteData.number;
				switch (desafioData.figuritaDesafianteData.probability) {
	                case "0" :
	                border2.texture = Resources.Load("B_luna") as Texture;
	                break;
	                case "1" :
	                border2.texture = Resources.Load("B_bronce") as Texture;
	                break;
	                case "2" :
	                border2.texture = Resources.Load("B_plata") as Texture;
	                break;
	                case "3":
	                border2.texture = Resources.Load("B_oro") as Texture;
	                break;
	            }
				winOrLose.text = "Perdiste el desafio...";
				userDataUIfill.DoSetImage(Request.server+url,figu);
				userDataUIfill.DoSetImage(Request.server+url2,figu2);
			}
		}
	}

	public void ClosePanel () {
		// Scaling to zero hides the panel while the GameObject stays active, so the static
		// instance and field values stay usable.
		GetComponent<RectTransform>().localScale = Vector3.zero;
	}


}
