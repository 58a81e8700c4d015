/*
 * Wraps the trivia server endpoints as static calls, each sent through Request.DoOnServer with its
 * own callback. On failure a callback logs the error, sometimes also hiding the loader or showing
 * a message. On success it parses the reply and forwards it to the TriviaManager instance or to
 * the CurrentTrivia on "Canvas_Trivias". Together they cover a round: check what remains, start a
 * trivia, send answers, fetch and report the roulette, save credits, and signal a timeout or a
 * forced quit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class TriviaService {

	#region INICIAR
    static Dictionary<string, Trivias> triviasActivas = new Dictionary<string, Trivias>();

    public static void CheckForAvailableTrivias()
    {
        // Sets the apiKey header before asking for the current user, whose trivias_restantes value
        // drives TriviaAvailableStatus.
        Request.SetHeader("apiKey", Request.apiKey);
        Request.DoOnServer("api/v1/user/current", true, CallbackUserService);    
    }


    static void CallbackUserService(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            UserData tempUser = JsonUtility.FromJson<UserData>(www.text);

            // The remaining count arrives as text and must parse as an integer, or int.Parse
            // throws.
            int trivias = int.Parse(tempUser.trivias_restantes);

            TriviaManager.GetInstance.TriviaAvailableStatus(trivias);
        }
        else
        {
            Debug.LogError(www.error);
        }
    }

    public static void IniciarTrivia()
    {
        Request.DoOnServer("api/v1/trivias/iniciar", true, CallbackIniciarTrivia);
    }

    static void CallbackIniciarTrivia(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            string jsonConEnumString = www.text;
            // Every "-br" and "-es" anywhere in the reply, not only in keys, becomes "_br" or
            // "_es" before JsonUtility parses it.
            jsonConEnumString = jsonConEnumString.Replace("-br", "_br");
            jsonConEnumString = jsonConEnumString.Replace("-es", "_es");
            Trivias trivia = JsonUtility.FromJson<Trivias>(jsonConEnumString);

            List<string> preguntaIDs = new List<string>();
            for (int i = 0; i < trivia.preguntas.Length; i++)
            {
                preguntaIDs.Add( trivia.preguntas[i].id );
            }

            // Keyed by the trivia id as text; Dictionary.Add throws if that id is already stored.
            triviasActivas.Add( trivia.trivia.ToString(), trivia );
            GameObject.Find("Canvas_Trivias").GetComponent<CurrentTrivia>().Clear();
            GameObject.Find("Canvas_Trivias").GetComponent<CurrentTrivia>().SetTrivia(trivia);
        }
        else
        {
            Debug.LogError(www.error + www.text);

            if( LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
            {
                TriviaManager.GetInstance.UpdateTriviaAvailableMessage("Você não pode iniciar um jogo de trivia agora");
            }
            else
            {
                TriviaManager.GetInstance.UpdateTriviaAvailableMessage("no puedes empezar una trivia en estos momentos");
            }
            Loader.DestroyLoader();
        }
    }

	public static void AbandonarTrivia(float triviaID)
	{
        // The float id is appended in its default text form; a successful quit reloads the Trivia
        // scene through InterfaceActions on "Canvas".
        Request.DoOnServer("api/v1/trivias/forzarAbandono/" + triviaID, true, CallbackTriviaForceQuit);
    }

	static void CallbackTriviaForceQuit(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			Debug.Log(www.text);
			MonoBehaviour.print("trivia abandonada");
            GameObject.Find("Canvas").GetComponent<InterfaceActions>().ClosePanelAndLoadScene("Trivia");
        }
		else
		{
			Debug.LogError(www.error);
		}
	}





    #endregion

    #region RESPONDER
    public static void ResponderTrivia(int triviaID, List<string> id, List<string> respuestas)
    {
        // Posts exactly four answers as id_1 to id_4 and respuesta_1 to respuesta_4. Both lists
        // need at least four items, or indexing throws, and items past the fourth are not sent.
        WWWForm respuestasForm = new WWWForm();
        respuestasForm.AddField("id_1", id[0]);
        respuestasForm.AddField("respuesta_1", respuestas[0] );
        respuestasForm.AddField("id_2", id[1]);
        respuestasForm.AddField("respuesta_2", respuestas[1]);
        respuestasForm.AddField("id_3", id[2]);
        respuestasForm.AddField("respuesta_3", respuestas[2]);
        respuestasForm.AddField("id_4", id[3]);
        respuestasForm.AddField("respuesta_4", respuestas[3]);
        Request.SetHeader("Content-Type", "application/x-www-form-urlencoded");
        Request.DoOnServer("api/v1/trivias/responder/" + triviaID, true, respuestasForm, CallbackResponderTrivia);
    }

    static void CallbackResponderTrivia(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            MonoBehaviour.print("Respuestas recibidas!");
            // The whole reply text is passed on, and ShowTriviaResult treats any "true" in it as a
            // win.
            TriviaManager.GetInstance.ShowTriviaResult(www.text);
        }
        else
        {
            Debug.LogError(www.error);
            Loader.DestroyLoader();
        }
    }
    #endregion

    #region CreditosGuardados
    public static void GuardarCreditos(int triviaID)
    {
        Request.DoOnServer("api/v1/trivias/guardarCreditos/" + triviaID, true, CallbackGuardarCreditos);
    }

    static void CallbackGuardarCreditos(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.text);
            TriviaManager.GetInstance.CreditosGuardados();
        }
        else
        {
            Debug.LogError("trivia.statusNotValidForThisAction " + www.error);
            Loader.DestroyLoader();
        }
    }
    #endregion

    #region Roulette
    public static void Ruleta(int triviaID)
    {
        Request.DoOnServer("api/v1/trivias/roulette/" + triviaID, true, CallbackRuleta);
    }

    static void CallbackRuleta(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.text);
            // The reply is read as a JSON array; element i becomes slot i, with its color, id and
            // image kept as text.
            Ruleta ruleta = new Ruleta();

            SimpleJSON.JSONNode slotsJson = SimpleJSON.JSONNode.Parse(www.text);
            ruleta.slots = new RuletaSlot[slotsJson.Count];
            for (int i = 0; i < slotsJson.Count; i++)
            {
                RuletaSlot s = new RuletaSlot();
                s.color = slotsJson[i]["color"];
                s.id = slotsJson[i]["id"];
                s.image = slotsJson[i]["image"];
                ruleta.slots[i] = s;
            }

            TriviaManager.GetInstance.BuildRoulette(ruleta);
        }
        else
        {
            Debug.LogError("trivia.notValidToPlayRoulette: " + www.error );
        }
    }

    public static void UploadRouletteResult(int triviaID, string result)
    {
        WWWForm form = new WWWForm();
        form.AddField("optionId", result);

        Request.SetHeader("Content-Type", "application/x-www-form-urlencoded");
        Request.DoOnServer("api/v1/trivias/rouletteResult/" + triviaID, true, form, CallbackUploadRouletteResult);
    }

    static void CallbackUploadRouletteResult(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            MonoBehaviour.print("Roulette result OK");
            SimpleJSON.JSONNode reply = SimpleJSON.JSONNode.Parse(www.text);

            // The message loses its "roulette." prefix and gets a space before its first capital
            // letter: "roulette.winTwoPacks" becomes "win TwoPacks". A message without capitals is
            // shown as it is.
            string response = reply["message"];
            response = response.Replace("roulette.", string.Empty);
            int length = response.Length;
            string identifier = string.Empty;
            //Separar las palabras del resultado 
            for (int i = 0; i < length; i++)
            {
                if( char.IsUpper( response[i]))
                {
                    identifier = response.Substring(0, i);
                    response = response.Replace(identifier, string.Empty);
                    response = identifier + " " + response;
                    break;
                }
            }

            TriviaManager.GetInstance.WriteRouletteResult(response);

        }
        else
        {
            Debug.LogError(www.error);
        }
    }


    #endregion

    #region TimeIsUp
    public static void TiempoAgotado( float triviaID)
    {
        // Only the reply is logged; the screen side is handled by TriviaManager.TimeIsUp.
        Request.DoOnServer("api/v1/trivias/tiempoAgotado/" + triviaID, true, CallbackTiempoAgotado);
    }

    static void CallbackTiempoAgotado(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.text);

        }
        else
        {
            Debug.LogError(www.error+ www.text);
        }
    }
    #endregion
}
