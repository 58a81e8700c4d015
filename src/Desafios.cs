/*
 * Static client for the challenge feature. Each public method prepares request data, usually shows
 * the shared loader, and sends one request through Request.DoOnServer. A matching static callback
 * parses the WWW reply, stores it in the static fields and tells a scene object to redraw, by
 * SendMessage or by a direct call. The sent and received lists, the question list, the ranking and
 * fD are shared by every screen that reads this class, so a later load replaces what an earlier
 * one stored. myDesafioID links calls, and failures end in error popups built from server error
 * codes by SetError or by the email callback's own table.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using UnityEngine.SceneManagement;

/// <summary>
/// Derives from MonoBehaviour so the static callbacks can call Instantiate unqualified; every
/// member is static, so no instance state is used.
/// </summary>
public class Desafios : MonoBehaviour 
{

    /// <summary>
    /// Sent challenges keyed by position in the last sent-list reply (0, 1, 2 and so on); filled by
    /// CallbackDesafiosEnviados and emptied by DesafiosEnviados and CleanDisctionarys.
    /// </summary>
    public static Dictionary<int, DesafiosData> enviadoDictionary = new Dictionary<int, DesafiosData>();
    /// <summary>
    /// Received challenges, keyed by position like enviadoDictionary; CallbackAllRecibidos
    /// overwrites an index that already exists instead of skipping it.
    /// </summary>
    public static Dictionary<int, DesafiosData> recibidosDictionary = new Dictionary<int, DesafiosData>();
    public static Dictionary<int, Figuritas> figuritasFromDesafiado = new Dictionary<int, Figuritas>();
    /// <summary>
    /// Questions for the current duel. AceptarDesafio clears it when the request is sent,
    /// FetchPreguntasCallback clears it when the reply arrives, and both callbacks append in server
    /// order.
    /// </summary>
    public static List<AceptarResponceDesafioPreguntas> preguntasList = new List<AceptarResponceDesafioPreguntas>();
    /// <summary>
    /// Details of the challenge being answered, replaced whole on each successful FetchDesafioData
    /// reply.
    /// </summary>
    public static FetchDesafio fD = new FetchDesafio();

    /// <summary>
    /// Refilled on every successful ranking load.
    /// </summary>
    public static List<Dictionary<string, string>> rankUsers = new List<Dictionary<string, string>>();    

    /// <summary>
    /// Paging values from the last list reply; both the sent and received callbacks write them, so
    /// they describe whichever list loaded last.
    /// </summary>
    public static string recividosCurrentPageNumber;
    public static string recividosTotalCount;

    /// <summary>
    /// Id of the challenge in progress. AceptarDesafio and FetchDesafioData set it and
    /// CancelarDesafio reads it, so one of those must run first.
    /// </summary>
    public static string myDesafioID;
    public static int myIndex = 0;



    /// <summary>
    /// Empties both challenge lists. EnviarDesafio and AllRecibidos call it, so reloading the
    /// received list also drops the sent list.
    /// </summary>
    public static void CleanDisctionarys() 
    {
        enviadoDictionary.Clear();
        recibidosDictionary.Clear();
    }

    /// <summary>
    /// Requests the top-users ranking. The Content-Type header is set empty before this request,
    /// which passes no form or body, and the reply goes to CallbackRankingDesafios.
    /// </summary>
    public static void RankingDesafios()
    {
        Request.SetHeader("Content-Type", string.Empty);
        Request.DoOnServer("api/v1/user/top_users", true, CallbackRankingDesafios);
    }

    /// <summary>
    /// Parses the ranking only on a reply with no transport error and no unauthorized code; every
    /// path ends by sending LoadRank to the LoadingScreen on the object named LoadingManagger.
    /// </summary>
    static void CallbackRankingDesafios(WWW www)
    {
        if (string.IsNullOrEmpty(www.error)) 
        {
            // An unauthorized or failed reply still sends LoadRank, so the loading screen moves on,
            // with rankUsers left as it was.
            if (www.text.Contains("error.userunauthorized")) {
                GameObject.Find("LoadingManagger").GetComponent<LoadingScreen>().SendMessage("LoadRank");
            }
            else
            {
                ParseJSONRankingDesafios(www.text);
                GameObject.Find("LoadingManagger").GetComponent<LoadingScreen>().SendMessage("LoadRank");
            }
        } 
        else 
        {
            GameObject.Find("LoadingManagger").GetComponent<LoadingScreen>().SendMessage("LoadRank");
        }
    }

    /// <summary>
    /// JsonUtility cannot read a top-level JSON array, so SimpleJSON splits the array and each
    /// element is turned back into text for JsonUtility to map onto TopUsersData.
    /// </summary>
    static void ParseJSONRankingDesafios(string jsonText) 
    {
        JSONNode tData = JSONNode.Parse(jsonText);
        JSONArray array = tData.AsArray;
        TopUsers allData = new TopUsers();
        // Cleared only after the text has parsed, then rebuilt in server order.
        rankUsers.Clear();

        for (int i = 0; i < array.Count; i++) 
        {
            allData.rankingData.Add(JsonUtility.FromJson<TopUsersData>(array[i].ToString()));
        }

        // Flattens each typed entry into string pairs with the keys icon, name, pts and jerarquia;
        // the last is taken from the nested level object.
        for(int i = 0; i < allData.rankingData.Count; i++)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("icon", allData.rankingData[i].imagePath);
            data.Add("name", allData.rankingData[i].username);
            data.Add("pts", allData.rankingData[i].puntos);
            data.Add("jerarquia", allData.rankingData[i].level.nivel);
            rankUsers.Add(data);
        }
    }

    /// <summary>
    /// Loads page 1 of the challenges the user sent. reset is handed to Request.DoOnServer as is,
    /// and the loader stays up until the callback removes it.
    /// </summary>
    public static void DesafiosEnviados(bool reset)
    {
        // Emptied first, so the new response fills every index.
        enviadoDictionary.Clear();
        Request.DoOnServer("api/v1/desafios/allDEnviados/1", reset, CallbackDesafiosEnviados);
        Loader.InstanceLoader();
    }

    static void CallbackDesafiosEnviados(WWW www)
    {
        if (string.IsNullOrEmpty(www.error)) 
        {
            // The whole body maps onto DesafiosAll. A reply without data leaves the list empty but
            // still notifies the manager, while a failed reply stores nothing and sends no
            // message; the loader is removed in both cases.
            DesafiosAll allData = JsonUtility.FromJson<DesafiosAll>(www.text);

            recividosCurrentPageNumber = allData.currentPageNumber;
            recividosTotalCount = allData.totalCount;
            
            if (allData.data != null) 
            {
                for (int i = 0; i < allData.data.Length; i++) 
                {
                    // Statuses 12 and 13 set the winner. Here the user is the challenger, so 12
                    // makes the user the winner and 13 makes the challenged player the winner.
                    // CallbackAllRecibidos applies the mirror rule, so 12 always means the
                    // challenger won and 13 means the challenged player won.
                    if (allData.data[i].status.CompareTo("12") == 0) 
                    {
                        allData.data[i].ganadorId = User.data.id;
                    }

                    if (allData.data[i].status.CompareTo("13") == 0) 
                    {
                        allData.data[i].ganadorId = allData.data[i].desafiadoId;
                    }

                    // Keys are positions in this response, not challenge ids. ContainsKey skips
                    // an index already filled by another response to an overlapping request.
                    if (!enviadoDictionary.ContainsKey(i)) 
                    {
                        enviadoDictionary.Add(i, allData.data[i]);
                    }
                }
            }
            // Calls FirstFillCallbackForEnviados by name on the Canvas object once the list is
            // stored.
            GameObject.Find("Canvas").GetComponent<DesafiosManager>().SendMessage("FirstFillCallbackForEnviados");

        } 
        else 
        {
        }
        Loader.DestroyLoader();
    }

    /// <summary>
    /// Sends a challenge for one sticker to one player as a URL-encoded form. Both lists are
    /// cleared first, so any list read before the next load is empty.
    /// </summary>
    public static void EnviarDesafio(string desafiado, string figurita) 
    {
        CleanDisctionarys();
        WWWForm _form = new WWWForm();
        _form.AddField("desafiado", desafiado);
        _form.AddField("figurita", figurita);
		// Sets the manager's reload flag before the request leaves; the accept, reject, reply and
		// cancel requests do the same.
		GameObject.Find("Canvas").GetComponent<DesafiosManager>().reload = true;
		Request.SetHeader("Content-Type", "application/x-www-form-urlencoded");
        Request.DoOnServer("api/v1/desafios/iniciar", true, _form, CallbackEnviarDesafio);
        Loader.InstanceLoader();
    }

    static void CallbackEnviarDesafio(WWW www) 
    {
        // Success needs both no transport error and a body without error.unhandled, so a reply
        // that arrives but carries that code still goes to SetError.
        if(string.IsNullOrEmpty(www.error) && !www.text.Contains("error.unhandled"))
        {
            GameObject.Find("Canvas").GetComponent<DesafiosManager>().SetMsj(true);

            // Envia evento de google Analitics
            GoogleAnalyticsV4.instance.LogEvent("Desafios", "Desafio_Generado_Desafios", "Cuando se envia un desafio desde la seccion desafios", 0);

            // Envia el status para logros
            ProgressDataManager.CheckForAchievementsUpdate();

        } else {
            SetError(www);
            // This analytics event is logged for every failure, whatever code SetError matched.
            GoogleAnalyticsV4.instance.LogEvent("Desafios", "Desafio_Notienesmasdesafios", "Cuando un usuario free ya utilizo todos sus desafios", 0);
        }

        Loader.DestroyLoader();
    }


    /// <summary>
    /// Challenges a player found by email. The form matches EnviarDesafio with email in place of
    /// the player field, but no list is cleared and no reload flag is set.
    /// </summary>
    public static void IniciarByaEmail(string email, string figurita)
    {
        WWWForm _form = new WWWForm();
        _form.AddField("email", email);
        _form.AddField("figurita", figurita);

        Request.SetHeader("Content-Type", "application/x-www-form-urlencoded");
        Request.DoOnServer("api/v1/desafios/iniciarByEmail", true, _form, CallbackIniciarByaEmail);
        Loader.InstanceLoader();
    }

    static void CallbackIniciarByaEmail(WWW www)
    {
        string errorResponse = string.Empty;
        if (string.IsNullOrEmpty(www.error))
        {
            // Success shows the manager's sent message through SetMsj(true), as EnviarDesafio
            // does.
            GameObject.Find("Canvas").GetComponent<DesafiosManager>().SetMsj(true);
        } else
        {
            // The body is read for exception.errorCode only when the transport error mentions 412.
            // Any other failure, or an unmatched code, shows the wrong-email message. Each message
            // has a Portuguese text for when languageID is PORTUGUESE and a Spanish text for every
            // other language. For example, a 412 with errorCode invite.alreadyInvited picks the
            // already-invited text.
            if (www.error.Contains("412")){
                JSONNode node = JSONNode.Parse(www.text);
                string error = node["exception"]["errorCode"].Value;
                if (error.CompareTo("desafios.emailDoesNotExistsWillSendAnEmail") == 0) {

                    if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
                    {
                        errorResponse = "Seu amigo ainda não está jogando Soy Luna Sticker Game. Junte-se aos amigos e convide-os para jogar!";
                    }
                    else
                    {
                        errorResponse = "Tu amigo aún no está jugando a Soy Luna Sticker Game. ¡Ingresa a amigos e invítalo a jugar!";
                    }
                    
                }else if (error.CompareTo("figuritas.userHasNotFigurita") == 0)
                {
                    if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
                    {
                        errorResponse = "Seu amigo não tem o figurinha que você está procurando. Tente com outro amigo.";
                    }
                    else
                    {
                        errorResponse = "Tu amigo no tiene el sticker que estás buscando. Prueba con otro amigo.";
                    }
                   
                }else if(error.CompareTo("invite.alreadyInvited") == 0)
                {
                    if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
                    {
                        errorResponse = "Seu amigo já foi convidado para se juntar ao Soy Luna Sticker Game.";
                    }
                    else
                    {
                        errorResponse = "Tu amigo ya fue invitado para unirse a Soy Luna Sticker Game.";
                    }
                    
                }else if (error.CompareTo("desafios.desafiadoNoTieneFiguritas") == 0)
                {
                    if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
                    {
                        errorResponse = "Seu amigo não possui figurinhas.";
                    }
                    else
                    {
                        errorResponse = "Tu amigo no tiene figuritas.";
                    }
                   
                }
                else if (error.CompareTo("desafios.desafiadoFiguritaNoDisponible") == 0)
                {
                    if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
                    {
                        errorResponse = "Seu amigo não possui figurinhas.";
                    }
                    else
                    {
                        errorResponse = "Tu amigo no tiene disponible esta figurita.";
                    }
                   
                }
                else
                {

                    if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
                    {
                        errorResponse = "O email que você digitou está incorreto, verifique-o e tente novamente.";
                    }
                    else
                    {
                        errorResponse = "El mail ingresado es incorrecto, por favor, verifícalo e intenta nuevamente.";
                    }

                }
            }else {

                if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
                {
                    errorResponse = "O email que você digitou está incorreto, verifique-o e tente novamente.";
                }
                else
                {
                    errorResponse = "El mail ingresado es incorrecto, por favor, verifícalo e intenta nuevamente.";
                }

            }
            // Creates the ErrorMsjMail prefab under Canvas, writes the message into its first Text
            // child, centres it and sets its scale to 1; a new popup is made on each failure.
            GameObject errormsg = Instantiate(Resources.Load("ErrorMsjMail"), GameObject.Find("Canvas").transform) as GameObject;            
            errormsg.GetComponentInChildren<Text>().text = errorResponse;
            errormsg.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            errormsg.transform.localScale = Vector3.one;
        }
        Loader.DestroyLoader();
    }

    /// <summary>
    /// Loads page 1 of received challenges after clearing both lists; the loader stays up until the
    /// callback removes it.
    /// </summary>
    public static void AllRecibidos(bool reset)
    {
        CleanDisctionarys();
        Request.DoOnServer("api/v1/desafios/allDRecibidos/1", reset, CallbackAllRecibidos);
        Loader.InstanceLoader();
    }

    static void CallbackAllRecibidos(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            DesafiosAll allData = JsonUtility.FromJson<DesafiosAll>(www.text);

            recividosCurrentPageNumber = allData.currentPageNumber;
            recividosTotalCount = allData.totalCount;

            if (allData.data != null)
            {
                for (int i = 0; i < allData.data.Length; i++)
                {

                    if (allData.data[i].status.CompareTo("12") == 0) 
                    {
                        allData.data[i].ganadorId = allData.data[i].desafianteId;
                    }

                    if (allData.data[i].status.CompareTo("13") == 0) 
                    {
                        allData.data[i].ganadorId = User.data.id;
                    }

                    // Unlike the sent list, an index that is already present is replaced, so a
                    // later reply overwrites earlier entries at the same positions.
                    if (!recibidosDictionary.ContainsKey(i))
                    {
                        recibidosDictionary.Add(i, allData.data[i]);
                    }
                    else
                    {
                        recibidosDictionary[i] = allData.data[i];
                    }

                    // Analytics
                    if (allData.data[i].status.Contains("VENCIDO") || allData.data[i].status == "10" || allData.data[i].status == "11" || allData.data[i].status == "12" || allData.data[i].status == "13" )
                    {
                        GoogleAnalyticsV4.instance.LogEvent("Desafios", "Desafio_Vencido", "Cuando pasa el tiempo de respuesta de desafio", 0);
                    }

                }
            }
            GameObject.Find("Canvas").GetComponent<DesafiosManager>().SendMessage("FirstFillCallbackForRecibidos");

        }
        else
        {
        }
        Loader.DestroyLoader();
    }

    /// <summary>
    /// Rejects a received challenge, with its id in the path. The analytics event is logged when
    /// the request is sent, before any reply.
    /// </summary>
    public static void RechasarDesafio(string desafioID)
    {
        GameObject.Find("Canvas").GetComponent<DesafiosManager>().reload = true;

        Request.DoOnServer("api/v1/desafios/rechazar/" + desafioID, true, CallbackRechasarDesafio);

        // Envia el evento de google analytics por rechazar desafio
        GoogleAnalyticsV4.instance.LogEvent("Desafios", "Desafio_Rechazado", string.Empty, 0);

        Loader.InstanceLoader();
    }

    static void CallbackRechasarDesafio(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            
        }
        else
        {
        }
        // Whatever the result, the loader is removed and then User.DoCurrent runs.
        Loader.DestroyLoader();
        User.DoCurrent();
    }

    public static void FetchFiguritaFromDesafiado(string desafioID, string desafiado, string figurita)
    {
        // The query values are appended as given, with no escaping, so callers must pass values
        // that are already valid in a URL.
        Request.DoOnServer("api/v1/desafios/fetchFiguritasFromDesafiante/" + desafioID
            + "?_format=json&desafiado=" + desafiado + "&figurita=" + figurita, 
           true, CallbackFetchFiguritaFromDesafiado);
        Loader.InstanceLoader();
    }

    static void CallbackFetchFiguritaFromDesafiado(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {

        }
        else
        {
        }
        // Removes the loader; the reply body is not stored.
        Loader.DestroyLoader();
    }

    /// <summary>
    /// Accepts a received challenge with the chosen sticker and sends it as JSON bytes. The
    /// question list is cleared and myDesafioID is set before the request, so a later
    /// CancelarDesafio targets this challenge.
    /// </summary>
    public static void AceptarDesafio(string figuritaID, string desafio)
    {
        preguntasList.Clear();
        Loader.InstanceLoader();
        AceptarDesafio _aceptarDesafio = new AceptarDesafio();
        _aceptarDesafio.figurita = figuritaID;
        _aceptarDesafio.desafio = desafio;
        myDesafioID = desafio;
        string _json = JsonUtility.ToJson(_aceptarDesafio);
        byte[] _bytes = Encoding.ASCII.GetBytes(_json); 


		GameObject.Find("Canvas").GetComponent<DesafiosManager>().reload = true;
		
        Request.SetHeader("Content-Type", "application/json");
        Request.DoOnServer("api/v1/desafios/aceptar", true, _bytes, AceptarDesafioCallback);
    }


    static void AceptarDesafioCallback(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            string text = www.text;
            // JsonUtility matches keys to field names, and C# names cannot contain a hyphen.
            // Rewriting -es and -br to _es and _br lets a key ending in -es match a field ending
            // in _es. The replacement runs over the whole body, values included.
            text = text.Replace("-es", "_es");
            text = text.Replace("-br", "_br");

            AceptarResponceDesafio _prg = JsonUtility.FromJson<AceptarResponceDesafio>(text);
            for (int i = 0; i < _prg.preguntas.Length; i++)
            {
                preguntasList.Add(_prg.preguntas[i]);
            }
            // Sets the static flag that IntroEnfrentamientoMng reads; it is raised only after
            // preguntasList has been filled.
            IntroEnfrentamientoMng.preguntasLoaded = true;
        }
        else
        {
			// A failed accept shows the manager's own error popup instead of SetError, and
			// preguntasLoaded is left unchanged.
			GameObject.Find("Canvas").GetComponent<DesafiosManager>().ShowErrorMsj();
        }
        Loader.DestroyLoader();
    }

    /// <summary>
    /// Gets the challenger's questions for one challenge without showing the loader; the callback
    /// clears the list before checking the result.
    /// </summary>
    public static void FetchPreguntas(string desafioID)
    {
        Request.DoOnServer("api/v1/desafios/getPreguntasForDesafiante/" + desafioID, true, FetchPreguntasCallback);
    }

    static void FetchPreguntasCallback(WWW www)
    {
        preguntasList.Clear();
        if (string.IsNullOrEmpty(www.error))
        {
            string text = www.text;
            text = text.Replace("-es", "_es");
            text = text.Replace("-br", "_br");

            AceptarResponceDesafio _prg = JsonUtility.FromJson<AceptarResponceDesafio>(text);
            for (int i = 0; i < _prg.preguntas.Length; i++)
            {
                preguntasList.Add(_prg.preguntas[i]);
            }
            IntroEnfrentamientoMng.preguntasLoaded = true;
        }
        else
        {
            GameObject.Find("Canvas").GetComponent<DesafiosManager>().ShowErrorMsj();
        }
    }

    /// <summary>
    /// Stores the id in myDesafioID, then requests that challenge's details.
    /// </summary>
    public static void FetchDesafioData(string desafioID)
    {
        myDesafioID = desafioID;
        Request.DoOnServer("api/v1/desafios/fetchDesafioData/" + desafioID, true, FetchDesafioDataCallback);
        Loader.InstanceLoader();
    }

    static void FetchDesafioDataCallback(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            // fD is replaced before SetInfoWhenRespond is sent, so the manager reads the new data.
            fD = JsonUtility.FromJson<FetchDesafio>(www.text);
            GameObject.Find("Canvas").GetComponent<DesafiosManager>().SendMessage("SetInfoWhenRespond");
        }
        else
        {
        }
        Loader.DestroyLoader();
    }

    /// <summary>
    /// Posts the player's answers as JSON. The reply, mapped to FinalizarDesafio, goes straight to
    /// FinalizarDesafioMng.instance, which must exist when the reply arrives.
    /// </summary>
    public static void ResponderDesafio(ResponderDesafio rD)
    {        
        string _json = JsonUtility.ToJson(rD);
        byte[] _bytes = Encoding.ASCII.GetBytes(_json);

        GameObject.Find("Canvas").GetComponent<DesafiosManager>().reload = true;

        Request.SetHeader("Content-Type", "application/json");
        Request.DoOnServer("api/v1/desafios/responder", true, _bytes, ResponderDesafioCallback);
        Loader.InstanceLoader();
    }

    static void ResponderDesafioCallback(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            FinalizarDesafio _fd = JsonUtility.FromJson<FinalizarDesafio>(www.text);
            FinalizarDesafioMng.instance.SetInfo(_fd);
        }
        else
        {
            SetError(www);
        }
        Loader.DestroyLoader();
    }

    /// <summary>
    /// Cancels the challenge held in myDesafioID without showing a loader; the reply is not used.
    /// </summary>
    public static void CancelarDesafio()
    {
		GameObject.Find("Canvas").GetComponent<DesafiosManager>().reload = true;
		Request.DoOnServer("api/v1/desafios/cancelar_desafio/" + myDesafioID, true, CallbackCancelarDesafio);
    }

    static void CallbackCancelarDesafio(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
        }
        else {}
    }

    /// <summary>
    /// Turns a server error code into a Spanish message and shows it in the ErrorMsj prefab on
    /// Canvas. The code is looked for in the body when there is no transport error or the body has
    /// text, and otherwise in the transport error string. Checks run top to bottom and the first
    /// substring found wins; with no match, a generic retry message is shown. For example, a body
    /// containing desafios.isNotPending gives the not-available text.
    /// </summary>
    public static void SetError(WWW www)
    {
        string response = string.Empty;

        if (string.IsNullOrEmpty(www.error) || !string.IsNullOrEmpty(www.text))
        {
            if (www.text.Contains("desafios.doesntExist"))
            {
                response = "El desafío no existe";
            }
            else
            if (www.text.Contains("desafios.isNotPending"))
            {
                response = "El desafío no está disponible para realizar esta acción, ya fue contestado, fue cancelado o se venció";
            }
            else
            if (www.text.Contains("desafios.isNotMine"))
            {
                response = "El desafío no es mio";
            }
            else
            if (www.text.Contains("desafios.userDoesntHaveFigurita"))
            {
                response = "El usuario no tiene el sticker";
            }
            else
            if (www.text.Contains("desafios.desafioYaIniciado"))
            {
                response = "Ya hay un desafío con este usuario por esta figurita.";
            }
            else
            if (www.text.Contains("desafios.emailDoesNotExistsWillSendAnEmail"))
            {
                response = "No se encontró un usuario con ese e-mail. Se le va a enviar una invitación para jugar.";
            }
            else
            if (www.text.Contains("desafios.userCanNotIniciarDesafio"))
            {
                response = "El usuario no tiene crédito suficiente o figuritas para ser desafiado.";
            }
            else
            if (www.text.Contains("desafios.byEmailUserNoTieneFiguritaOCredito"))
            {
                response = "El usuario no tiene la figurita para desafiar o no tiene crédito suficiente.";
            }
            else
            if (www.text.Contains("desafios.desafianteNoCredito"))
            {
                response = "No tienes créditos para iniciar el desafío";
            }
            else
            if (www.text.Contains("desafios.desafianteFiguritasBloqueadas"))
            {
                response = "No tienes figuritas libres para iniciar el desafío";
            }
            else
            if (www.text.Contains("desafios.desafianteAlcanzoMaximoDiario"))
            {
                response = "se alcanzo el limite de desafios seteado";
            }
            else
            if (www.text.Contains("desafios.desafiadoAlcanzoMaximoDiario"))
            {
                response = "El desafiado ha alcanzado su maximo diario de desafíos";
            }
            else
            if (www.text.Contains("desafios.desafiadoNoTieneFiguritas"))
            {
                response = "El usuario no tiene stickers libres para desafíos";
            }
            else
            if (www.text.Contains("desafios.desafiadoNoTieneCredito"))
            {
                response = "El usuario no tiene crédito para desafíos";
            }
            else
            if (www.text.Contains("figuritas.userHasNotFiguritas"))
            {
                response = "No tienes stickers disponibles para iniciar desafios o intercambios";
            }
            else
            {
                response = "Ocurrió un error con el desafío. Por favor, intenta nuevamente más tarde.";
            }
        }
        else
        {
            if (www.error.Contains("desafios.doesntExist"))
            {
                response = "El desafío no existe";
            }
            else
            if (www.error.Contains("desafios.isNotPending"))
            {
                response = "El desafío no está disponible para realizar esta acción, ya fue contestado, fue cancelado o se venció";
            }
            else
            if (www.error.Contains("desafios.isNotMine"))
            {
                response = "El desafío no es mio";
            }
            else
            if (www.error.Contains("desafios.userDoesntHaveFigurita"))
            {
                response = "El usuario no tiene el sticker";
            }
            else
            if (www.error.Contains("desafios.desafioYaIniciado"))
            {
                response = "Ya hay un desafío con este usuario por esta figurita.";
            }
            else
            if (www.error.Contains("desafios.emailDoesNotExistsWillSendAnEmail"))
            {
                response = "No se encontró un usuario con ese e-mail. Se le va a enviar una invitación para jugar.";
            }
            else
            if (www.error.Contains("desafios.userCanNotIniciarDesafio"))
            {
                response = "El usuario no tiene crédito suficiente o figuritas para ser desafiado.";
            }
            else
            if (www.error.Contains("desafios.byEmailUserNoTieneFiguritaOCredito"))
            {
                response = "El usuario no tiene la figurita para desafiar o no tiene crédito suficiente.";
            }
            else
            if (www.error.Contains("desafios.desafianteNoCredito"))
            {
                response = "No tienes créditos para iniciar el desafío";
            }
            else
            if (www.error.Contains("desafios.desafianteFiguritasBloqueadas"))
            {
                response = "No tienes figuritas libres para iniciar el desafío";
            }
            else
            if (www.error.Contains("desafios.desafianteAlcanzoMaximoDiario"))
            {
                response = "se alcanzo el limite de desafios seteado";
            }
            else
            if (www.error.Contains("desafios.desafiadoAlcanzoMaximoDiario"))
            {
                response = "El desafiado ha alcanzado su maximo diario de desafíos";
            }
            else
            if (www.error.Contains("desafios.desafiadoNoTieneFiguritas"))
            {
                response = "El usuario no tiene stickers libres para desafíos";
            }
            else
            if (www.error.Contains("desafios.desafiadoNoTieneCredito"))
            {
                response = "El usuario no tiene crédito para desafíos";
            }
            else
            if (www.text.Contains("figuritas.userHasNotFiguritas"))
            {
                response = "No tienes stickers disponibles para iniciar desafios o intercambios";
            }
            else
            {
                response = "Ocurrió un error con el desafío. Por favor, intenta nuevamente más tarde.";
            }
        }
            
        // As with the email popup, a new instance is centred and set to scale 1 on every call.
        GameObject errormsg = Instantiate(Resources.Load("ErrorMsj"), GameObject.Find("Canvas").transform) as GameObject;
        errormsg.GetComponentInChildren<Text>().text = response;
        errormsg.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        errormsg.transform.localScale = Vector3.one;
    }

}
