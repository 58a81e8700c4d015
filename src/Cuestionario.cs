/*
 * Runs a timed four-question challenge quiz from Desafios.preguntasList and collects the answers
 * into a ResponderDesafio that is sent once the fourth answer is chosen. Enabling the object
 * restarts the quiz: step goes to 0, the first question is shown, the four question IDs and
 * sDM.desafioID are stored, and a once-a-second countdown starts from 120. For each question,
 * SetOpcion stores the chosen option under the current step, then ChangeAnswers advances step and
 * shows the next question with its image, video or audio. Text comes from the Portuguese fields
 * when that language is active and from the Spanish fields otherwise.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Cuestionario : MonoBehaviour {

    public MediaPlayerCtrl mediaPlayer;
    public StartDesafioMng sDM;
    public UserDataUIFill uDUF;
    public Text pregunta;
    public Text respuesta1;
    public Text respuesta2;
    public Text respuesta3;
    public Text respuesta4;
    public Text timeTxt;
    public GameObject image;
    public GameObject content;
    public GameObject msj;
    public GameObject musicMsj;
    public GameObject timeOutMsj;
    public int step;
    int time = 120;
    AudioSource myAudio;
    ResponderDesafio rd = new ResponderDesafio();


    void OnEnable()
    {
        // A quiz left before its end starts again with the full time and a single countdown.
        ResetTimer();
        step = 0;
        myAudio = GetComponent<AudioSource>();
        FirstAnswers();
        // preguntasList needs at least four entries, each with at least four options, or these
        // reads and the ones in FirstAnswers throw.
        rd.id_1 = Desafios.preguntasList[0].id;
        rd.id_2 = Desafios.preguntasList[1].id;
        rd.id_3 = Desafios.preguntasList[2].id;
        rd.id_4 = Desafios.preguntasList[3].id;
        rd.desafio = sDM.desafioID;
        // The first delay of 0 makes the first tick run at once, so the display starts at 1:59
        // rather than 2:00.
        InvokeRepeating("CountTime", 0, 1);
    }

    void ResetTimer()
    {
        time = 120;
        CancelInvoke("CountTime");
    }

    private void CountTime()
    {

        time--;
        // With time 65 this shows 1:05; seconds are padded to two digits, minutes are not.
        var seconds = time % 60;
        var minutes = time / 60;
        timeTxt.text = minutes + ":" + seconds.ToString("00");
        // At 0 the countdown is cancelled, so time never goes below zero, and the timeout message
        // appears.
        if (time == 0)
        {
            ResetTimer();
            timeOutMsj.SetActive(true);

        }
    }

    public void SetOpcion(string n)
    {
        // step is not changed here; ChangeAnswers advances it. An answer must be recorded before
        // ChangeAnswers is called, otherwise it is stored under the following question.
        switch(step)
        {
            case 0:
                rd.respuesta_1 = n;
                break;

            case 1:
                rd.respuesta_2 = n;
                break;

            case 2:
                rd.respuesta_3 = n;
                break;
            
            case 3:
                rd.respuesta_4 = n;

                // The fourth answer completes rd, so it is sent, the done message is shown and the
                // countdown stops. SendInfo also sets step back to 0.
                SendInfo();
                msj.SetActive(true);
                ResetTimer();
                break;
        }

    }

    public void FirstAnswers()
    {
        if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
        {
            pregunta.text = Desafios.preguntasList[step].pregunta_br;
            respuesta1.text = Desafios.preguntasList[step].opciones[0].enunciado_br;
            respuesta2.text = Desafios.preguntasList[step].opciones[1].enunciado_br;
            respuesta3.text = Desafios.preguntasList[step].opciones[2].enunciado_br;
            respuesta4.text = Desafios.preguntasList[step].opciones[3].enunciado_br;
        }
        else
        {
            pregunta.text = Desafios.preguntasList[step].pregunta_es;
            respuesta1.text = Desafios.preguntasList[step].opciones[0].enunciado_es;
            respuesta2.text = Desafios.preguntasList[step].opciones[1].enunciado_es;
            respuesta3.text = Desafios.preguntasList[step].opciones[2].enunciado_es;
            respuesta4.text = Desafios.preguntasList[step].opciones[3].enunciado_es;
        }

        // Every media holder is cleared and hidden first, so media from the previous question
        // never stays visible.
        image.GetComponent<RawImage>().texture = null;
        image.SetActive(false);
        mediaPlayer.gameObject.SetActive(false);
        musicMsj.SetActive(false);
        // mediaType "1" is an image fetched through uDUF when mediaFile is not empty, "0" has no
        // media and moves content up by 500, "2" plays a video from the server, and "3" streams
        // audio. Any other value leaves all media hidden and the content where it was.
        if (Desafios.preguntasList[step].mediaType == "1")
        {
            image.SetActive(true);
            content.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            string myUrl = Desafios.preguntasList[step].mediaFile;
            if (myUrl != string.Empty)
            {
                uDUF.DoSetImage(Request.server + myUrl, image);
            }
        }
        else if (Desafios.preguntasList[step].mediaType == "0")
        {
            content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,500);
        }
        else if (Desafios.preguntasList[step].mediaType == "2")
        {
            image.SetActive(true);
            content.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            mediaPlayer.m_strFileName = Request.server + Desafios.preguntasList[step].mediaFile;
            mediaPlayer.gameObject.SetActive(true);
        }
        else if (Desafios.preguntasList[step].mediaType == "3")
        {
            content.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            musicMsj.SetActive(true);
            StartCoroutine(GetAudio());
        }
    }

    public void ChangeAnswers()
    {

       
        // After the fourth question, step is 4 and nothing is shown.
        step++;
        if (step < 4)
        {
			if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
			{
				pregunta.text = Desafios.preguntasList[step].pregunta_br;
				respuesta1.text = Desafios.preguntasList[step].opciones[0].enunciado_br;
				respuesta2.text = Desafios.preguntasList[step].opciones[1].enunciado_br;
				respuesta3.text = Desafios.preguntasList[step].opciones[2].enunciado_br;
				respuesta4.text = Desafios.preguntasList[step].opciones[3].enunciado_br;
			}
			else
			{
				pregunta.text = Desafios.preguntasList[step].pregunta_es;
				respuesta1.text = Desafios.preguntasList[step].opciones[0].enunciado_es;
				respuesta2.text = Desafios.preguntasList[step].opciones[1].enunciado_es;
				respuesta3.text = Desafios.preguntasList[step].opciones[2].enunciado_es;
				respuesta4.text = Desafios.preguntasList[step].opciones[3].enunciado_es;
			}
            image.GetComponent<RawImage>().texture = null;
            image.SetActive(false);
            mediaPlayer.gameObject.SetActive(false);
            musicMsj.SetActive(false);
            if (Desafios.preguntasList[step].mediaType == "1")
            {
                image.SetActive(true);
                content.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                string myUrl = Desafios.preguntasList[step].mediaFile;
                if (myUrl != string.Empty)
                {
                    uDUF.DoSetImage(Request.server + myUrl, image);
                }
            }
            else if (Desafios.preguntasList[step].mediaType == "0")
            {
                content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 500);
            }
            else if (Desafios.preguntasList[step].mediaType == "2")
            {
                image.SetActive(true);
                content.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                mediaPlayer.m_strFileName = Request.server + Desafios.preguntasList[step].mediaFile;
                mediaPlayer.gameObject.SetActive(true);
            }
            else if (Desafios.preguntasList[step].mediaType == "3")
            {
                musicMsj.SetActive(true);
                StartCoroutine(GetAudio());
            }
        }

    }

    private IEnumerator GetAudio()
    {
        // The URL is the server base plus the mediaFile for the step that is current when the
        // coroutine starts; any clip already playing is stopped before the download.
        WWW www = new WWW(Request.server + Desafios.preguntasList[step].mediaFile);
        myAudio.Stop();
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            myAudio.clip = www.GetAudioClip(false,true,AudioType.MPEG);
           
            // The clip is streamed, so StartAudio polls every 3 seconds, starting at once, and
            // plays the clip the first time it reports ready.
            InvokeRepeating("StartAudio", 0, 3);
        }
        else
        {
            Debug.LogError(www.error + www.text);
        }

    }

    private void StartAudio()
    {
        if (myAudio.clip.isReadyToPlay)
        {
            myAudio.Play();
            CancelInvoke("StartAudio");
        }

    }

    public void PlayAudio()
    {
        myAudio.Stop();
        // Stop before Play makes the clip restart from its beginning.
        myAudio.Play();
    }

    public void SendInfo()
    {
        Desafios.ResponderDesafio(rd);
        step = 0;
    }



}
