/*
 * Drives the registration and login panels. It logs in with the Loader's credentials and handles
 * the first sticker pack. AbrirPrimerPaquete requests the pack from the server, and its callback
 * parses the JSON and appends the stickers to figusPrimerPaquete. The two SetFiguritas methods
 * then fill their cards from that list by index. They must run after the callback has added at
 * least as many entries as there are cards.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LogInMng : MonoBehaviour
{
    public GameObject error;
    public GameObject coins;
    public Loader managger;
    public GameObject cuentaPremium;
    public GameObject activacionMail;
    public GameObject contra;
    public GameObject userName;
    public GameObject pegarPrimerFiguPanel;
    public GameObject prefabPremium;
    public RawImage[] cardsToPaste;
    public RawImage[] cardsOpenPack;
    public UserDataUIFill UIdata;

    bool omitir;

    /// <summary>
    /// Entries are only appended, never cleared, so the card methods always read the first pack
    /// received.
    /// </summary>
    public List<AbrirPrimerPaqueteData> figusPrimerPaquete = new List<AbrirPrimerPaqueteData>();

    public void UserNameRegisterError()
    {
        error.SetActive(true);
    }

    public void UserAcepted()
    {
        userName.SetActive(false);
        coins.SetActive(true);
    }

    public void LogIn()
    {
        User.LogIn(managger.user,managger.pass);
    }

    public void SetOmitir(bool _omitir)
    {
        omitir = _omitir;
    }

    public void OmitirField()
    {
        cuentaPremium.SetActive(true);
    }

    public void PassPicked()
    {
        GoogleAnalyticsV4.instance.LogEvent("Flujo Registro", "Registro_Elige contraseña", "Boton continuar", 8);
    }

    public void DoPremiumMng(bool premium)
    {
        // Spawns the prefab and hands it the premium flag through its PremiumMngForRegister
        // component.
        GameObject premiumObj = (GameObject)Instantiate(prefabPremium);
        premiumObj.GetComponent<PremiumMngForRegister>().premium = premium;
    }

   public void AbrirPrimerPaquete()
   {
    Request.DoOnServer("api/v1/user/abrir_primer_paquete", true, CallbackAbrirPrimerPaquete);
   }

   void CallbackAbrirPrimerPaquete(WWW www)
   {
     // On a request error nothing is added, but the response text is logged either way.
     if(string.IsNullOrEmpty(www.error))
     {
       AbrirPrimerPaquete abrir = JsonUtility.FromJson<AbrirPrimerPaquete>(www.text);

      for(int i = 0; i < abrir.figuritas.Length; i++)
      {
        figusPrimerPaquete.Add(abrir.figuritas[i]);
      }
     }
     Debug.Log(www.text);
   }

   public void SetFiguritasParaPegar()
   {
      // Restores the panel to full scale and starts its animator before the cards are filled.
      pegarPrimerFiguPanel.GetComponent<RectTransform>().localScale = Vector3.one;
      pegarPrimerFiguPanel.GetComponent<Animator>().enabled = true;

      // Card i shows entry i. The image URL is the server base plus the image path, the label is
      // "#" plus the number, and the parent's frame texture follows the frame name. A frame name
      // outside the four cases leaves the parent's texture as it was.
      for(int i = 0; i < cardsToPaste.Length; i++)
      {
        UIdata.DoSetImage(Request.server + figusPrimerPaquete[i].image,  cardsToPaste[i].gameObject);
        cardsToPaste[i].transform.parent.GetComponentInChildren<Text>().text = "#" + figusPrimerPaquete[i].number;
        switch (figusPrimerPaquete[i].frame)
        {
            case "blanco":
                cardsToPaste[i].transform.parent.GetComponent<RawImage>().texture = Resources.Load("B_luna") as Texture;
                break;
            case "bronce":
                cardsToPaste[i].transform.parent.GetComponent<RawImage>().texture = Resources.Load("B_bronce") as Texture;
                break;
            case "plata":
                cardsToPaste[i].transform.parent.GetComponent<RawImage>().texture = Resources.Load("B_plata") as Texture;
                break;
            case "oro":
                cardsToPaste[i].transform.parent.GetComponent<RawImage>().texture = Resources.Load("B_oro") as Texture;
                break;
        }
      }
   }

   public void SetFiguritasParaAbrirPaquete()
   {
     // The panel shown here is the first card's grandparent, and it is shown and animated as in
     // SetFiguritasParaPegar.
     cardsOpenPack[0].transform.parent.parent.gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
     cardsOpenPack[0].transform.parent.parent.gameObject.GetComponent<Animator>().enabled = true;

     for(int i = 0; i < cardsOpenPack.Length; i++)
     {
        UIdata.DoSetImage(Request.server + figusPrimerPaquete[i].image,  cardsOpenPack[i].gameObject);
        cardsOpenPack[i].transform.parent.GetComponentInChildren<Text>().text = "#" + figusPrimerPaquete[i].number;
        switch (figusPrimerPaquete[i].frame)
        {
            case "blanco":
                cardsOpenPack[i].transform.parent.GetComponent<RawImage>().texture = Resources.Load("B_luna") as Texture;
                break;
            case "bronce":
                cardsOpenPack[i].transform.parent.GetComponent<RawImage>().texture = Resources.Load("B_bronce") as Texture;
                break;
            case "plata":
                cardsOpenPack[i].transform.parent.GetComponent<RawImage>().texture = Resources.Load("B_plata") as Texture;
                break;
            case "oro":
                cardsOpenPack[i].transform.parent.GetComponent<RawImage>().texture = Resources.Load("B_oro") as Texture;
                break;
        }
     }
   }

   public void PasteFirstSticker()
   {
     // Asks to paste sticker 84, a fixed number in the path. The callback only logs success or
     // failure.
     Request.DoOnServer("api/v1/user/pegar_figurita/" + 84, true, CallbackPasteFirstSticker);
   }

   void CallbackPasteFirstSticker(WWW www)
   {
     if(string.IsNullOrEmpty(www.error))
     {
        Debug.Log("PEGADA");
     }
     else
     {
        Debug.Log("ERROR AL PEGAR PRIMER FIGURITA");
     }
   }
}
