/*
 * Fills one card in the swap list from an IntercambiosData record: sticker number, time, the other
 * user's name and picture, a rarity border, the status texts, and which of the Pegar or
 * Intercambio buttons appears. A null record hides the card by scaling it to zero. The record is
 * kept so SendInfo can later pass its fields to a StartIntercambioMng.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntercambioCard : MonoBehaviour {

  public RawImage cardProbabilityImage;
  public GameObject buttonPegar;
  public GameObject buttonIntercambio;
  public GameObject profilepick;
  public GameObject sticker;
  public int cardID;
  public Text stickerNumber;
  public Text hora;
  public Text estado;
  public Text playerName;
  public Text status;
  private UserDataUIFill UIdata;
  private IntercambiosManager iManagger;
  public string intercambioID;
  public string figuritaID;

  private IntercambiosData myIData;


  public void Start()
  {
    UIdata = GameObject.Find("Canvas").GetComponent<UserDataUIFill>();
    iManagger = GameObject.Find("Canvas").GetComponent<IntercambiosManager>();
    // Enables the Canvas IntercambiosManager whenever a card starts.
    iManagger.enabled = true;
  }

  public void SetInfo(IntercambiosData iData)
  {
    
    if (iData != null)
    {
      gameObject.transform.localScale = Vector3.one;
      // Looked up again here because SetInfo may run before Start.
      UIdata = GameObject.Find("Canvas").GetComponent<UserDataUIFill>();
      intercambioID = iData.intercambioId;
      figuritaID = iData.figuritaSolicitadoId;
      stickerNumber.text = "#" + iData.figuritaSolicitadoData.number;
      hora.text = iData.createdAt;
      
      
      if (iData.solicitanteBasicData.username != null)
      {
        playerName.text = iData.solicitanteBasicData.username;
      }
      

      // Checked after the requester's name, so when both names are set the requested user's name
      // is shown.
      if (iData.solicitadoBasicData.username != null)
      {

        playerName.text = iData.solicitadoBasicData.username;
      }

      // Also skips the literal string "null", as well as null and empty.
      if (iData.figuritaSolicitadoData.image != string.Empty && iData.figuritaSolicitadoData.image != null && iData.figuritaSolicitadoData.image != "null")
        UIdata.DoSetImage(Request.server + iData.figuritaSolicitadoData.image, sticker );

      if (iData.solicitanteBasicData.image != string.Empty && iData.solicitanteBasicData.image != null && iData.solicitanteBasicData.image != "null") 
        UIdata.DoSetImage(Request.server + iData.solicitanteBasicData.image, profilepick );

      // Both buttons start hidden, and only the status switch below turns one on.
      buttonPegar.SetActive(false);
      buttonIntercambio.SetActive(false);

      if(iData.figuritaSolicitadoData != null)
      {

        switch (iData.figuritaSolicitadoData.probability)
        {
          case "0":
            cardProbabilityImage.texture = Resources.Load("B_luna") as Texture;
            break;
          case "1":
            cardProbabilityImage.texture = Resources.Load("B_bronce") as Texture;
            break;
          case "2":
            cardProbabilityImage.texture = Resources.Load("B_plata") as Texture;
            break;
          case "3":
            cardProbabilityImage.texture = Resources.Load("B_oro") as Texture;
            break;

        }

      }

      // Runs after the requested sticker's border, so when both stickers are present this
      // sticker's rarity sets the border.
      if(iData.figuritaSolicitanteData != null)
      {

        switch (iData.figuritaSolicitanteData.probability)
        {
          case "0":
            cardProbabilityImage.texture = Resources.Load("B_luna") as Texture;
            break;
          case "1":
            cardProbabilityImage.texture = Resources.Load("B_bronce") as Texture;
            break;
          case "2":
            cardProbabilityImage.texture = Resources.Load("B_plata") as Texture;
            break;
          case "3":
            cardProbabilityImage.texture = Resources.Load("B_oro") as Texture;
            break;

        }
      
      }

      // Status "0" is pending: a set requested-user name marks a swap the user sent, otherwise one
      // received, which is the only case that shows the swap button. "1" (accepted) shows the
      // Pegar button, while "2" (rejected) and "3" (expired) show no button. Any other value
      // leaves the status texts unchanged.
      switch (iData.status)
      {
        case "0":
          status.text = "PENDIENTE";
          if (iData.solicitadoBasicData.username != null)
          {
            estado.text = "INTERCAMBIO ENVIADO";
          }
          else
          {
            estado.text = "TE HAN ENVIADO UN INTERCAMBIO";
            buttonIntercambio.SetActive(true);
          }
          break;

        case "1":
          status.text = "TERMINADO";
          estado.text = "INTERCAMBIO ACEPTADO";
          buttonPegar.SetActive(true);
          break;

        case "2":
          status.text = "TERMINADO";
          estado.text = "INTERCAMBIO RECHAZADO";
          break;

        case "3":
          status.text = "TERMINADO";
          estado.text = "INTERCAMBIO VENCIDO";
          break;

      }

      myIData = iData;

      

    }
    else
    {
      this.gameObject.transform.localScale = Vector3.zero;
    }
  }

  /// <summary>
  /// Needs an earlier SetInfo call with a non-null record, since myIData is read without a check.
  /// </summary>
  public void SendInfo(StartIntercambioMng sIM)
  {
    sIM.SetInfo(myIData.figuritaSolicitadoData.image, myIData.solicitanteBasicData.image, myIData.solicitanteBasicData.username, myIData.figuritaSolicitadoData.number, myIData.intercambioId, myIData.solicitanteId, myIData.figuritaSolicitadoId, myIData.figuritaSolicitadoData.probability);

  }

}
