/*
 * Presents a trivia's questions one at a time on a text field and answer buttons, loads each
 * question's media and reports the answers through TriviaService. SetTrivia resets all state and
 * shows question 0. A click on an answer goes through SetOpcion, which records it and highlights
 * the button; 0.2 seconds later ShowNextQuestion restores the buttons and SetNextPregunta
 * advances. After the last question, the question IDs and the answers, kept in two lists in
 * matching order, are sent with ResponderTrivia. Media is chosen by file extension and handed to
 * TriviaManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class CurrentTrivia : MonoBehaviour
{
    Trivias currentTrivia;
    public string preguntaActual;
    public int triviaID;
    public int preguntaID;
    public List<GameObject> botones;

    public Text preguntaUIText;

    public Sprite selectedAnswerSprite;
    public Sprite normalSprite;

    string[] respuestas = new string[4];
    List<string> respuestasList = new List<string>();
    List<string> idPreguntas = new List<string>();

    TriviaManager triviaMgr;

    bool preguntasFinalizadas;

    private Coroutine currentCorroutineImg;
    private Coroutine currentCorroutineAudio;

    private bool questionReady;

    void Awake()
    {
        triviaMgr = GetComponent<TriviaManager>();
        // The first button's sprite is taken as the normal look that ShowNextQuestion restores on
        // every button.
        normalSprite = botones[0].GetComponent<Image>().sprite;
    }

    public void SetTrivia(Trivias t)
    {
        triviaMgr.StartTrivia();
        currentTrivia = t;
        Clear();
        // Stopping pending downloads keeps media from the previous trivia from being handed to
        // TriviaManager after the new one starts.
        CancelCoroutines();
        for (int i = 0; i < t.preguntas.Length; i++)
        {
            idPreguntas.Add(t.preguntas[i].id);
        }
        triviaID = t.trivia;
        preguntaID = 0;
        SetPregunta(preguntaID);
    }
    private void SetPregunta(int pPreguntaID)
    {
        if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
        {
            preguntaUIText.text = currentTrivia.preguntas[pPreguntaID].pregunta_br;
        }
        else {
            preguntaUIText.text = currentTrivia.preguntas[pPreguntaID].pregunta_es;
        }
        GetMedia(currentTrivia.preguntas[pPreguntaID].mediaFile);
        // Button i shows option i, so every question needs at least as many options as there are
        // buttons.
        for (int i = 0; i < botones.Count; i++)
        {

            if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
            {
                botones[i].GetComponentInChildren<Text>().text = currentTrivia.preguntas[pPreguntaID].opciones[i].enunciado_br;
            }
            else
            {
                botones[i].GetComponentInChildren<Text>().text = currentTrivia.preguntas[pPreguntaID].opciones[i].enunciado_es;
            }

        }

        // questionReady lets SetOpcion accept one answer per question; the first click clears it.
        questionReady = true;

    }

    public void SetNextPregunta()
    {
        preguntaID++;
        CancelCoroutines();
        TriviaManager.GetInstance.ResetAllMedia();
        if (preguntaID < currentTrivia.preguntas.Length)
            SetPregunta(preguntaID);
        else
        {


            TriviaManager.GetInstance.StopTrivia();
            Loader.InstanceLoader();
            Debug.Log("PREGUNTAS FINALIZADAS");

            // Once this is set, later SetOpcion calls return at once.
            preguntasFinalizadas = true;

            TriviaService.ResponderTrivia(triviaID, idPreguntas, respuestasList);

        }
    }
    private void CancelCoroutines()
    {
        if (currentCorroutineAudio != null)
            StopCoroutine(currentCorroutineAudio);
        if (currentCorroutineImg != null)
            StopCoroutine(currentCorroutineImg);
    }
    public void SetOpcion(int opcionID)
    {
        if (preguntasFinalizadas)
        {
            return;
        }
        // A second click before the next question is ignored because questionReady is false.
        // opcionID is 1-based: option 1 highlights botones[0].
        if (questionReady)
        {
            CancelCoroutines();
            questionReady = false;
            respuestasList.Add(opcionID.ToString());
            botones[opcionID-1].GetComponent<Image>().overrideSprite=selectedAnswerSprite;

           Invoke("ShowNextQuestion", 0.2f);
        }


    }
    public void Clear()
    {
        idPreguntas.Clear();
        respuestasList.Clear();
        questionReady = false;
        preguntasFinalizadas = false;
        GetMedia(null);
        preguntaUIText.text = string.Empty;
        for (int i = 0; i < botones.Count; i++)
        {
            botones[i].GetComponentInChildren<Text>().text = string.Empty;
        }
    }
    void ShowNextQuestion()
    {
        // CancelInvoke with no name cancels every pending Invoke on this component.
        CancelInvoke();
        for (int i = 0; i < botones.Count; i++)
        {
            botones[i].GetComponent<Image>().overrideSprite = normalSprite;
        }


        SetNextPregunta();
    }



    /// <summary>
    /// Like the methods below, this only forwards triviaID to the matching TriviaService call.
    /// </summary>
    public void TiempoAgotado()
    {
        TriviaService.TiempoAgotado(triviaID);
    }

    public void QuitCurrentTrivia()
    {
        TriviaService.AbandonarTrivia(triviaID);
    }


    public void GetMedia(string url)
    {
        if (url != null && url.Length > 0)
        {
            string extension = GetFileExtension(url);
            if (extension == "jpg" || extension == "png")
            {
                currentCorroutineImg = StartCoroutine(GetImage(url));
            }
            else if (extension == "mp3")
            {
                currentCorroutineAudio = StartCoroutine(GetAudio(url));
            }
            else if (extension == "mp4")
            {
                GetVideo(url);
            }
        }
        else
        {
            // A null or empty URL clears the media image.
            TriviaManager.GetInstance.SetMediaImage(null);
        }
    }


    IEnumerator GetImage(string url)
    {
        // Media paths are relative and get the Request.server prefix, as in GetAudio and GetVideo.
        url = Request.server + url;
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            TriviaManager.GetInstance.SetMediaImage(www.texture);
        }
        else
        {
            Debug.LogError(www.error);
        }
        yield break;
    }
    IEnumerator GetAudio(string url)
    {
        url = Request.server + url;
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            AudioClip aC = www.GetAudioClip(false, true, AudioType.MPEG);
            // The clip is handed to TriviaManager only after it has fully loaded.
            yield return new WaitUntil(() => aC.loadState == AudioDataLoadState.Loaded);
            TriviaManager.GetInstance.SetMediaAudio(aC);
        }
        else
        {
            Debug.LogError(www.error + www.text);
        }
        yield break;
    }
    void GetVideo(string url)
    {
        url = Request.server + url;
        TriviaManager.GetInstance.SetMediaVideo(url);
    }


    private string fileExtension;
    string GetFileExtension(string s)
    {
         // The extension is just the last three characters. "a.png" gives "png", while "a.jpeg"
         // gives "peg" and loads no media. A string shorter than three characters throws.
         fileExtension = s.Substring(s.Length - 3);
        print("File extension: "+ fileExtension);
        return fileExtension;
    }

    public void GetRoulette()
    {
        TriviaService.Ruleta(triviaID);
    }
    public void GuardarCreditos()
    {
        TriviaService.GuardarCreditos(triviaID);
    }
    public void GuardarResultadoRuleta(string resultado)
    {
        TriviaService.UploadRouletteResult(triviaID, resultado);
    }
}
