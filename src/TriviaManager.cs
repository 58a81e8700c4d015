/*
 * Runs the trivia screen: it shows how many trivias remain, starts a timed round, shows question
 * media, reports a win or loss and, after a win, builds and spins a prize roulette. Server work
 * goes through TriviaService, whose callbacks return to the instance from GetInstance, while
 * per-round data is handled by the CurrentTrivia component on the same object. Update counts the
 * round down while triviaInCourse is set. After SpinRoulette it reads and saves the slot under the
 * arrow once the wheel's Rigidbody2D stops.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;


public class TriviaManager : MonoBehaviour
{
    public GameObject juagerTriviaBtn;
    public GameObject preguntasPanel;
    public GameObject timeIsUpGO;

    public GameObject ruletaPanel;

    public Text availableTriviaText;
    public Text bottomText;

    int availableTriviaCount;
    int creditCount;

    public int triviaMaxTimeSeconds;
    float triviaTimeSeconds;

    public MediaPlayerCtrl mediaPlayer;

    public Text triviaTimeText;

    public GameObject finTriviaGO;

    public GameObject triviaGanadaGO;
    public GameObject triviaPerdidaGO;

    public GameObject creditosGuardadosGo;

    public GameObject headerGo;

    public GameObject rouletteArrowGO;
    public GameObject rouletteGO;
    public GameObject girarBtnGO;
    public GameObject continuarBtnGO;
    public Text rouletteSignText;


    #region singleton
    static TriviaManager instance;
    private TriviaManager() { }

    public string testUser;
    public string testPass;

    /// <summary>
    /// aS falls back to the first AudioSource in the scene, and mediaImg's starting texture is kept
    /// so SetMediaImage without a texture can restore it.
    /// </summary>
    void Awake()
    {
        if (aS == null)
        {
            aS = FindObjectOfType<AudioSource>();
        }
        originalTexture = mediaImg.texture;
        CheckForAvailableTrivias();


    }

    /// <summary>
    /// TriviaService's static callbacks reach the screen through this; the lookup is cached and
    /// yields null while no TriviaManager is in the scene.
    /// </summary>
    public static TriviaManager GetInstance
    {
        get
        {
            if (instance == null)
                instance = GameObject.FindObjectOfType<TriviaManager>();

            return instance;
        }
    }
    #endregion singleton

    #region Trivias Iniciale


    int availableTrivias;
    bool triviaInCourse;

    int minutes;
    int seconds;
    int roundedSeconds;

    /// <summary>
    /// Builds a rich-text line with the count in yellow between white words, in Portuguese when
    /// that language is active and in Spanish otherwise. A count of zero or below then overwrites
    /// the line with a no-trivias message, and the play button is not shown.
    /// </summary>
    public void TriviaAvailableStatus(int count)
    {
		availableTrivias = count;
		availableTriviaCount = availableTrivias;

        if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
        {
            availableTriviaText.text = string.Empty;
            availableTriviaText.text += "<color=#FFFFFFFF>";
            availableTriviaText.text += "teins ";
            availableTriviaText.text += "</color>";

            availableTriviaText.text += "<color=#FFFF00FF>";
            availableTriviaText.text += availableTriviaCount;
            availableTriviaText.text += "</color>";

            availableTriviaText.text += "<color=#FFFFFFFF>";
            availableTriviaText.text += " trivias disponíveis para jogar hoje";
            availableTriviaText.text += "</color>";

            if (availableTriviaCount > 0)
            {
                EnableJugarBtn();
            }
            else
            {
                UpdateTriviaAvailableMessage("você não tem disponível para jogar trivia");
            }
        }
        else
        {
            availableTriviaText.text = string.Empty;
            availableTriviaText.text += "<color=#FFFFFFFF>";
            availableTriviaText.text += "tienes ";
            availableTriviaText.text += "</color>";

            availableTriviaText.text += "<color=#FFFF00FF>";
            availableTriviaText.text += availableTriviaCount;
            availableTriviaText.text += "</color>";

            availableTriviaText.text += "<color=#FFFFFFFF>";
            availableTriviaText.text += " trivias disponibles para jugar hoy";
            availableTriviaText.text += "</color>";

            if (availableTriviaCount > 0)
            {
                EnableJugarBtn();
            }
            else
            {
                UpdateTriviaAvailableMessage("no tienes trivias disponibles para jugar");
            }
        }
        


	}

	/// <summary>
	/// The loader shown here is removed by EnableTriviasPanel or by the error branch of the start
	/// callback.
	/// </summary>
	public void RequestTrivia()
	{
        Loader.InstanceLoader();
        TriviaService.IniciarTrivia();
	}
    #endregion


    /// <summary>
    /// Returns the screen to its waiting state and asks the server for the remaining count. The
    /// timer text shows the full time: 90 seconds gives 90 % 60 = 30 and 90 / 60 = 1, so "01 : 30".
    /// </summary>
    public void CheckForAvailableTrivias()
    {
        EnableTriviasPanel(false);
        juagerTriviaBtn.SetActive(false);
        finTriviaGO.SetActive(false);
        ruletaPanel.SetActive(false);

        // TRIVIA TIMER
        triviaTimeSeconds = triviaMaxTimeSeconds;
        roundedSeconds = Mathf.CeilToInt(triviaTimeSeconds);
        seconds = roundedSeconds % 60;
        minutes = roundedSeconds / 60;
        triviaTimeText.text = string.Format("{0:00} : {1:00}", minutes, seconds);
        TriviaService.CheckForAvailableTrivias();

	}

    /// <summary>
    /// Update counts down from triviaTimeSeconds as it stands; only CheckForAvailableTrivias sets
    /// it back to triviaMaxTimeSeconds.
    /// </summary>
    public void StartTrivia()
    {
        EnableTriviasPanel(true);
        GetComponent<CurrentTrivia>().Clear();
    }

    


    void Update()
    {
        if (triviaInCourse)
        {
            triviaTimeSeconds -= Time.deltaTime;
            // Rounding up means 59.3 seconds left shows as "01 : 00"; the round ends on the first
            // frame the time drops below zero, and TimeIsUp clears triviaInCourse, so this happens
            // once.
            roundedSeconds = Mathf.CeilToInt(triviaTimeSeconds);
            seconds = roundedSeconds % 60;
            minutes = roundedSeconds / 60;
            triviaTimeText.text = string.Format("{0:00} : {1:00}", minutes, seconds);
            if (triviaTimeSeconds < 0)
            {
                TimeIsUp();
            }
        }

        // spinRoulette is tested first, so the Rigidbody2D is looked up only during a spin;
        // clearing it means the result is read once per spin, after the wheel has come to rest.
        if ( spinRoulette && rouletteGO.GetComponent<Rigidbody2D>().angularVelocity == 0)
        {
            ShowRouletteResult();
            spinRoulette = false;
        }
    }

    public void UpdateTriviaAvailableMessage(string message)
    {
        availableTriviaText.text = message;
    }

    public void ResetAllMedia()
    {
		mediaLoaded = false;
        SetMediaImage(null);
        SetMediaAudio(null);
        SetMediaVideo(string.Empty);
    }

    #region Media Plugin
    bool mediaLoaded;
    public RawImage mediaImg;
    public GameObject videoImg;
    public Texture AudioTexture;
    Texture originalTexture;
    public AudioSource aS;
    public GameObject playAudioBtn;
    public GameObject playVideoBtn;

    /// <summary>
    /// A null texture restores the one saved in Awake; the audio button is hidden and mediaLoaded
    /// is set.
    /// </summary>
    public void SetMediaImage(Texture tex = null)
    {
        playAudioBtn.SetActive(false);
        ShowMediaDownloading(false);
		mediaImg.texture = tex != null ? tex : originalTexture;
        videoImg.SetActive(false);
        mediaLoaded = true;
    }

    /// <summary>
    /// A clip replaces the image with AudioTexture and plays at once; null stops the source and
    /// mutes it, and PlayAudio later sets the volume back to one.
    /// </summary>
    public void SetMediaAudio(AudioClip ac)
    {
        ShowMediaDownloading(false);
        if (ac != null)
        {
            mediaImg.texture = AudioTexture;
            playAudioBtn.SetActive(true);
            aS.Stop();
            aS.clip = ac;
            PlayAudio();
        }
        else
        {
            aS.Stop();
            aS.volume = 0;
            playAudioBtn.SetActive(false);
        }
    }

    /// <summary>
    /// A non-empty url shows the video objects and play button and hides the image; an empty one
    /// does the reverse. The player object is turned off before its file name changes and is turned
    /// on again only for a non-empty url.
    /// </summary>
    public void SetMediaVideo( string url )
    {
        bool isValidURL = url.Length > 0;
        videoImg.SetActive(isValidURL);
        mediaImg.gameObject.SetActive(!isValidURL);
        mediaPlayer.gameObject.SetActive(false);
        mediaPlayer.m_strFileName = url;
        playVideoBtn.SetActive(isValidURL);
        mediaPlayer.gameObject.SetActive(isValidURL);
    }

    public void PlayVideo()
    {
		mediaLoaded = true;
        mediaPlayer.Stop();
        mediaPlayer.Play();
    }

    public void PlayAudio()
    {
		mediaLoaded = true;
        aS.Stop();
        aS.volume = 1;
        aS.Play();
    }

    public void ShowMediaDownloading(bool b)
    {
        
    }
    #endregion

    public void TimeIsUp()
    {
        GetComponent<CurrentTrivia>().TiempoAgotado();
        timeIsUpGO.SetActive(true);
        StopTrivia();
    }

    public void EnableJugarBtn()
    {
        juagerTriviaBtn.SetActive(true);
    }

    /// <summary>
    /// The reply is lowercased and counts as a win if it contains "true" anywhere. A loss opens the
    /// end panel at once; a win goes on to CurrentTrivia.GetRoulette, and FillSlots opens the win
    /// panel once a roulette is built.
    /// </summary>
    public void ShowTriviaResult( string result )
    {
        result = result.ToLower();
        print(result);
        bool ganada = result.Contains("true");

        if( ganada )
        {
            GetComponent<CurrentTrivia>().GetRoulette();
        }
        else
        {
            EnableTriviaEndPanel(ganada);
        }

        if (ganada)
        {
            ProgressDataManager.CheckForAchievementsUpdate();
        }
    }


    public void StopTrivia()
    {
        triviaInCourse = false;
    }

    /// <summary>
    /// The win branch re-enables the buttons that GuardarCreditos disables; both branches hide the
    /// loader and send an analytics event.
    /// </summary>
    public void EnableTriviaEndPanel(bool ganada)
    {
        Loader.DestroyLoader();
        finTriviaGO.SetActive(true);
        headerGo.SetActive(true);

        if (ganada)
        {
            triviaGanadaGO.SetActive(true);
            Button[] btns = triviaGanadaGO.GetComponentsInChildren<Button>();
            for (int i = 0; i < btns.Length; i++)
            {
                btns[i].enabled = true;
            }

            triviaPerdidaGO.SetActive(false);

            GoogleAnalyticsV4.instance.LogEvent(   "Trivias",    
                                                    "Trivia_Ganada",
                                                    string.Empty   );
        }
        else
        {
            GoogleAnalyticsV4.instance.LogEvent(    "Trivias",
                                                   "Trivia_Perdida",
                                                    string.Empty   );
            triviaGanadaGO.SetActive(false);
            triviaPerdidaGO.SetActive(true);
        }
    }

    /// <summary>
    /// When hidden, the panel is scaled to zero as well as deactivated. The flag also starts or
    /// stops the countdown in Update, and the header shows only while the panel is hidden.
    /// </summary>
    public void EnableTriviasPanel(bool b)
    {

        Loader.DestroyLoader();
        triviaInCourse = b;
        timeIsUpGO.SetActive(false);
        creditosGuardadosGo.SetActive(false);
        preguntasPanel.SetActive(b);
        preguntasPanel.transform.localScale = b ? Vector3.one : Vector3.zero ;

        headerGo.SetActive(!b);
    }

    public void PlayAnotherTrivia()
    {
        CheckForAvailableTrivias();
    }

    /// <summary>
    /// The buttons under the win panel are disabled while the save is pending; the loader is
    /// removed in CreditosGuardados or in TriviaService's error callback.
    /// </summary>
    public void GuardarCreditos()
    {
        Loader.InstanceLoader();
        Button[] btns = triviaGanadaGO.GetComponentsInChildren<Button>();
        for (int i = 0; i < btns.Length; i++)
        {
            btns[i].enabled = false;
        }
        GetComponent<CurrentTrivia>().GuardarCreditos();
    }

    public void CreditosGuardados()
    {
        Loader.DestroyLoader();
        creditosGuardadosGo.SetActive(true);
    }

    #region Roulette Methods
    public MyRoulette ruleta;

    public void BuildRoulette( Ruleta pRuleta )
    {
        StartCoroutine( Build(pRuleta) );
    }
    /// <summary>
    /// Slots are converted in server order, waiting for each image download before the next. Slot
    /// ids must be integer text, or int.Parse throws; each sprite's pivot is its bottom-left
    /// corner.
    /// </summary>
    public IEnumerator Build(Ruleta pRuleta)
    {
        ruleta = new MyRoulette();
        ruleta.slots = new MyRouletteSlot[pRuleta.slots.Length];
        int count = 0;
        foreach (RuletaSlot slot in pRuleta.slots)
        {
            Color col;
            ColorUtility.TryParseHtmlString(slot.color, out col);
            MyRouletteSlot mySlot = new MyRouletteSlot()
            {
                id = int.Parse(slot.id),
                color = col
            };

            Texture2D tex = null;
            // Waits for the download; after a failure tex stays null and the slot gets no image.
            yield return StartCoroutine (GetImage(slot.image, (value) => tex = value));

            Sprite spr = tex == null ? null : Sprite.Create( tex, new Rect( 0, 0, tex.width, tex.height ), new Vector2(0, 0) );
            mySlot.image = spr;
            ruleta.slots[count++] = mySlot;
        }

        FillSlots(ruleta);
    }

    /// <summary>
    /// The url is relative to Request.server; the callback receives the texture only when the
    /// request reports no error.
    /// </summary>
    IEnumerator GetImage( string url , Action<Texture2D> result )
    {
        url = Request.server + url;

        WWW www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            result(www.texture);

            yield return www.texture;
        }
        else
        {
            Debug.LogError(www.error);
        }
    }

    public void EnableRuletaPanel()
    {
        ruletaPanel.SetActive(true);
        girarBtnGO.SetActive(true);
        continuarBtnGO.SetActive(false);
        rouletteGO.GetComponent<Transform>().eulerAngles = Vector3.zero;
        rouletteGO.GetComponent<Button>().enabled = true;
    }

    /// <summary>
    /// Slot i styles the first child of rouletteGO's child i, so the wheel needs at least as many
    /// children as there are slots. The slot id is written into that object's name, and
    /// ShowRouletteResult takes its result from the names of colliders under the wheel.
    /// </summary>
    void FillSlots( MyRoulette roulette )
    {
        int slotQty = roulette.slots.Length;

        Transform[] childs = new Transform[slotQty];

        for (int i = 0; i < slotQty; i++)
        {
            childs[i] = rouletteGO.transform.GetChild(i).GetChild(0);
        }

        for (int i = 0; i < slotQty; i++)
        {
            childs[i].GetComponent<Image>().color = roulette.slots[i].color;
            childs[i].name = roulette.slots[i].id.ToString();
            childs[i].GetChild(0).GetComponent<Image>().overrideSprite = roulette.slots[i].image;
        }

        EnableTriviaEndPanel(true);
    }

    bool spinRoulette = false;
    float spinForce;
    PolygonCollider2D[] rouletteCols;

    /// <summary>
    /// Ignored while a spin is running. The impulse torque is random between 15 and 30 and
    /// negative, so the wheel turns clockwise.
    /// </summary>
    public void SpinRoulette()
    {
        if (spinRoulette)
            return;

        girarBtnGO.SetActive(false);
        rouletteGO.GetComponent<Button>().enabled = false;

        spinRoulette = true;
        spinForce = UnityEngine.Random.Range(15f, 30f);
        rouletteGO.GetComponent<Rigidbody2D>().AddTorque(-spinForce, ForceMode2D.Impulse);
    }

    string rouletteResult;
    string slotID;

    void ShowRouletteResult()
    {
        // The first collider under the wheel that touches the arrow's collider supplies the id; if
        // none touches, slotID and rouletteResult keep their earlier values.
        rouletteCols = rouletteGO.GetComponentsInChildren<PolygonCollider2D>();
        foreach (var item in rouletteCols)
        {
            if (rouletteArrowGO.GetComponent<PolygonCollider2D>().IsTouching(item))
            {
                slotID = item.name;
                rouletteResult = item.name;
                break;
            }
        }
        print(slotID);
        LogResult(rouletteResult);
        GuardarResultadoRuleta(slotID);
        continuarBtnGO.SetActive(true);
    }

    /// <summary>
    /// The analytics action is picked from the first character of the id: 1 Suma, 3 or 7 Resta, 4
    /// multiplica, 8 divide, 2 or 6 paquete, and anything else an empty action. For example, "12"
    /// logs "Ruleta_Suma".
    /// </summary>
    public void LogResult( string slotID )
    {
        string eventValue = string.Empty;
        if ( slotID.StartsWith("3") || slotID.StartsWith("7") )
        {
            eventValue = "Ruleta_Resta";
        }
        else  if (slotID.StartsWith("1") )
        {
            eventValue = "Ruleta_Suma";
        }
        else if (slotID.StartsWith("8"))
        {
            eventValue = "Ruleta_divide";
        }
        else if (slotID.StartsWith("4"))
        {
            eventValue = "Ruleta_multiplica";
        }
        else if (slotID.StartsWith("6") || slotID.StartsWith("2"))
        {
            eventValue = "Ruleta_paquete";
        }
        GoogleAnalyticsV4.instance.LogEvent("Trivias", eventValue, string.Empty);

    }

    public void WriteRouletteResult(string result)
    {
        rouletteSignText.text = result;
    }

    public void GuardarResultadoRuleta(string resultado)
    {
        GetComponent<CurrentTrivia>().GuardarResultadoRuleta(resultado);
    }
    #endregion


}
