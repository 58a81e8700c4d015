/*
 * Static client for the swap endpoints: each public method sends one request and shows the loader,
 * and its callback removes the loader once the reply is handled. The sent and received lists are
 * parsed into static dictionaries keyed by position, and then the Canvas IntercambiosManager is
 * told by SendMessage to redraw. Proposals, acceptances and cancellations report to
 * IntercambiosManager or FinalizarIntercambioMng. Failed calls go to SetError, which turns the
 * server's error key into a Spanish message shown in a new ErrorMsj prefab under the Canvas.
 * Analytics events are logged for empty lists, expired swaps, and sent and rejected swaps.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;

public class Intercambios : MonoBehaviour 
{

    public static Dictionary<int, IntercambiosData> enviadoDictionary = new Dictionary<int, IntercambiosData>();
    public static Dictionary<int, IntercambiosData> recibidosDictionary = new Dictionary<int, IntercambiosData>();
    public static Dictionary<int, Figuritas> figuritasFromDesafiado = new Dictionary<int, Figuritas>();
    public static FetchDesafio fD = new FetchDesafio();

    static string myIntercambioID;
  
  
    /// <summary>
    /// Empties both lists, so after any fetch only the list just requested holds entries.
    /// </summary>
    public static void CleanDisctionarys()
    {
        enviadoDictionary.Clear();
        recibidosDictionary.Clear();
    }



    //******AllIntercambiosEnviados******//
    public static void IntercambiosEnviados( bool reset )
    {
        CleanDisctionarys();
        
        Request.DoOnServer("api/v1/intercambios/allIEnviados/1", reset, CallbackIntercambiosEnviados);
        Loader.InstanceLoader();

    }

    static void CallbackIntercambiosEnviados( WWW www )
    {
        if (string.IsNullOrEmpty( www.error ) )
        {
            IntercambiosAll iData = JsonUtility.FromJson<IntercambiosAll>(www.text);

            if (iData.data != null)
            {
              if (iData.data.Length == 0)
                GoogleAnalyticsV4.instance.LogEvent("Intercambio", "Intercambio_SinIntercambios", "Cuado un usuario utilizo todos sus Intercambios", 0);

              for (int i = 0; i < iData.data.Length; i++)
                {
                    // Guarded, so an overlapping second response does not throw on a repeated key.
                    if(!enviadoDictionary.ContainsKey(i))
                        enviadoDictionary.Add(i, iData.data[i]);
                }
            }

            // Sent even when data is missing or empty, so the manager redraws from whatever the
            // cleared dictionary now holds.
            GameObject.Find("Canvas").GetComponent<IntercambiosManager>().SendMessage("FirstFillCallbackForEnviados");

            ProgressDataManager.CheckForAchievementsUpdate();
        }
        else
        {
            Debug.LogError( www.error + www.text );
        }

        // Removed on both success and failure, matching the InstanceLoader call in
        // IntercambiosEnviados.
        Loader.DestroyLoader();
    }
    //******AllIntercambiosEnviados******//



    //******AllRecepcion******//
    public static void AllRecibidos( bool reset )
    {
        CleanDisctionarys();
        
        Request.DoOnServer("api/v1/intercambios/allIRecibidos/1", reset, CallbackAllRecibidos);
        Loader.InstanceLoader();
    }

    static void CallbackAllRecibidos( WWW www )
    {
        if (string.IsNullOrEmpty( www.error ) )
        {
            IntercambiosAll iData = JsonUtility.FromJson<IntercambiosAll>(www.text);

            if (iData.data != null)
            {
                for (int i = 0; i < iData.data.Length; i++)
                {
            
                    // Set by index, so a second response arriving before the next clear replaces
                    // the first one's entries instead of throwing on a repeated key.
                    recibidosDictionary[i] = iData.data[i];

                    // Logs one analytics event per swap whose status contains EXPIRED or VENCIDO,
                    // or equals "3".
                    if(iData.data[i].status.Contains("EXPIRED") || iData.data[i].status.Contains("VENCIDO") || iData.data[i].status == "3")
                        GoogleAnalyticsV4.instance.LogEvent("Intercambio", "Intercambio_Vencido", "se pasa el tiempo para responder un intercambio", 0);
                }
            }

            GameObject.Find("Canvas").GetComponent<IntercambiosManager>().SendMessage("FirstFillCallbackForRecibidos");

            ProgressDataManager.CheckForAchievementsUpdate();
        }
        else
        {
            Debug.LogError( www.error + www.text );
        }

        Loader.DestroyLoader();
    }
    //******AllRecepcion******//



    //******Propone******//
    public static void EnviarIntercambio(string solicitado, string figurita)
    {
        // Also empties both lists, even though this call does not refill them.
        CleanDisctionarys();
        IntercambiosDataToSend tData = new IntercambiosDataToSend();
        tData.solicitado = solicitado;
        tData.figurita = figurita;

        // The body is the JSON of solicitado and figurita, sent as ASCII bytes with a JSON content
        // type.
        string newData = JsonUtility.ToJson(tData);

        byte[] myJsonData = System.Text.Encoding.ASCII.GetBytes(newData);

        Request.SetHeader("Content-Type", "application/json");
        Request.DoOnServer("api/v1/intercambios/proponer", true, myJsonData, CallbackEnviarIntercambio);
        Loader.InstanceLoader();
    }

    static void CallbackEnviarIntercambio(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log( www.text );
            // Success is reported only through the manager's SetMsj(true), and the reply body is
            // just logged.
            GameObject.Find("Canvas").GetComponent<IntercambiosManager>().SetMsj(true);

      GoogleAnalyticsV4.instance.LogEvent("Intercambio", "Intercambio_Enviado", "Genera un intercambio", 0);
            
        }
        else
        {
            Debug.LogError("ERROR: " + www.error + "///TEXTO: " + www.text);

            SetError(www);

        }
        Loader.DestroyLoader();
    }
    //******Propone******//




    
    public static void FetchFiguritaAIntercambiar()
    {
        // Asks for the current user's stickers by User.data.id, and the callback only logs the
        // reply.
        Request.DoOnServer("api/v1/intercambios/figuritas_usuario/" + User.data.id, true, CallbackFetchFiguritaAIntercambiar);
        Loader.InstanceLoader();
    }

    static void CallbackFetchFiguritaAIntercambiar(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log( www.text );
        }
        else
        {
            Debug.LogError(www.error + www.text);
            SetError(www);
        }
        Loader.DestroyLoader();
    }

    //******Acepta******//
    public static void AceptarIntercambio(string figuID, string intercambioID)
    {
    // Sent as a urlencoded form holding the sticker the user gives and the swap id.
    WWWForm data = new WWWForm();
    
    data.AddField("figurita", figuID);
        data.AddField("intercambio_id", intercambioID);
    
        Request.SetHeader("Content-Type", "application/x-www-form-urlencoded");
        Request.DoOnServer("api/v1/intercambios/aceptar", true, data, AceptarIntercambioCallback);
        Loader.InstanceLoader();
    }

    static void AceptarIntercambioCallback(WWW www)
    {
      if (string.IsNullOrEmpty(www.error))
      {
        FinalizarIntercambio fD = JsonUtility.FromJson<FinalizarIntercambio>(www.text);
        // Needs FinalizarIntercambioMng.instance, set by that panel's Awake, to show the parsed
        // reply.
        FinalizarIntercambioMng.instance.SetInfo(fD);

        ProgressDataManager.CheckForAchievementsUpdate();        

   }
      else
      {
        Debug.LogError( "ERROR: " + www.error + "///TEXTO: "+ www.text );
          SetError( www );
      }

      Loader.DestroyLoader();
    }
  
  //******Acepta******//



  //******Cancel******//
  public static void CancelarIntercambio(string intercambioID)
  {
    WWWForm data = new WWWForm();
    
    data.AddField("intercambio_id", intercambioID);
    
    Request.SetHeader("Content-Type", "application/x-www-form-urlencoded");
    Request.DoOnServer("api/v1/intercambios/cancelar", true, data, CallbackCancelarIntercambio);
    Loader.InstanceLoader();
  }

  static void CallbackCancelarIntercambio(WWW www)
  {
    if (string.IsNullOrEmpty(www.error))
    {
      Debug.Log(www.text);

      GoogleAnalyticsV4.instance.LogEvent("Intercambio", "Intercambio_Rechazado", "rechaza un intercambio", 0);

            // Finds the manager with FindObjectOfType rather than through the Canvas, unlike the
            // other callbacks.
            FindObjectOfType<IntercambiosManager>().CallbackRechazar();
    
    
    }
    else
    {

      Debug.LogError(www.error + www.text);
        SetError( www );
    
      }

    Loader.DestroyLoader();
  }
  //******Cancel******//



  //******Error ApiCallback******//
  public static void SetError( WWW www )
  {
    // Checks the response text against known error keys in order, and the first match wins.
    // Anything unrecognised gets the generic message.
    string errorText = string.Empty;
    
    // Unlike the keys below, this one is matched without the "error." prefix.
    if (www.text.Contains("intercambioNotExists") )
    {
      errorText = "El intercambio no existe";
    }
    else if (www.text.Contains("error.intercambioAlcazoMaximoDiario"))
    {
      errorText = "se alcanzo el limite de desafios seteado";
    }
    else if (www.text.Contains("error.intercambioClosed") )
    {
      errorText = "El intercambio ya está cerrado";
    }
    else if (www.text.Contains("error.intercambioNotBelongsToUser"))
    {
      errorText = "No puedes responder este intercambio por que es de otro usuario";
    }
      else if (www.text.Contains("error.notRemainingSwaps"))
      {
          errorText = "¡NO TIENES INTERCAMBIOS! Conviértete en Premium, accede a intercambios, duplica tus créditos y participa por premios increíbles";
      }
      else
    {
      errorText = "Lo siento, no puedes hacer el intercambio";
    }

    // Each call adds a new message object under the Canvas, centred and at full scale.
    GameObject errorMsj = Instantiate(Resources.Load("ErrorMsj"), GameObject.Find("Canvas").transform) as GameObject;
    errorMsj.GetComponentInChildren<Text>().text = errorText;
    
    errorMsj.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    errorMsj.transform.localScale = Vector3.one;
  }
  //******Error ApiCallback******//
}
