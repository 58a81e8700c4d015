/*
 * Shows the result of an accepted swap: SetInfo takes the server's reply and fills the number,
 * image and rarity border for the sticker the user receives and for the one the other user
 * receives. It then reveals the panel by scaling it to one, and ClosePanel hides it by scaling to
 * zero. The first instance to wake is kept in the static instance used by the accept callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinalizarIntercambioMng : MonoBehaviour {

  public Text figuNum;
  public Text figuNum2;
  public GameObject figu;
  public GameObject figu2;
  public string url;
  public string url2;
  
  //Figurita ID
  public string figuID;
  public string figuID2;


  public UserDataUIFill userDataUIfill;
  public static FinalizarIntercambioMng instance;
  public IntercambiosManager intercambiosMng;
  public RawImage border;
  public RawImage border2;



  void Awake()
  {
    // A later instance does not replace the first one.
    if (instance == null)
      instance = this;
  }


  public void SetInfo(FinalizarIntercambio fD)
  {
    transform.GetComponent<RectTransform>().localScale = Vector3.one;
    figuNum.text = fD.miNuevaFigu.number;
    figuNum2.text = fD.nuevaFiguRival.number;
    url = fD.miNuevaFigu.image;
    url2 = fD.nuevaFiguRival.image;
    figuID = fD.miNuevaFigu.id;
    figuID2 = fD.nuevaFiguRival.id;

    // Image paths in the reply are relative, so each is prefixed with Request.server.
    userDataUIfill.DoSetImage(Request.server + url, figu);
    userDataUIfill.DoSetImage(Request.server + url2, figu2);

    if (fD.miNuevaFigu.probability != null || fD.miNuevaFigu.probability != string.Empty)
    {

      // "0" to "3" select the luna, bronce, plata or oro border, and any other value keeps the
      // previous texture.
      switch (fD.miNuevaFigu.probability)
      {
        case "0":
          border.texture = Resources.Load("B_luna") as Texture;
          break;
        case "1":
          border.texture = Resources.Load("B_bronce") as Texture;
          break;
        case "2":
          border.texture = Resources.Load("B_plata") as Texture;
          break;
        case "3":
          border.texture = Resources.Load("B_oro") as Texture;
          break;

      }
    }

    if (fD.nuevaFiguRival.probability != null || fD.nuevaFiguRival.probability != string.Empty)
    {

      switch (fD.nuevaFiguRival.probability)
      {
        case "0":
          border2.texture = Resources.Load("B_luna") as Texture;
          break;
        case "1":
          border2.texture = Resources.Load("B_bronce") as Texture;
          break;
        case "2":
          border2.texture = Resources.Load("B_plata") as Texture;
          break;
        case "3":
          border2.texture = Resources.Load("B_oro") as Texture;
          break;

      }
    }

  }


  public void ClosePanel()
  {
    transform.GetComponent<RectTransform>().localScale = Vector3.zero;
  }

}
