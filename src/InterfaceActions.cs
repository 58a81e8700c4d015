/*
 * Handles the UI events of the account, album, challenge and scene screens, and passes form values
 * to User, Desafios, Intercambios and GoogleAnalyticsV4. Handlers fill fields such as gender,
 * country, carrier and selectedCountryId, which later calls like DoEdit, EditMinimum and
 * SetMovileByCountry read, so the setters must run first. Android pickers answer from outside
 * Unity's main thread. Their callbacks queue work on DoOnMainThread.ExecuteOnMainThread, and
 * Update calls DoOnMainThread.Actualizar every frame. Scene changes can go through a panel
 * animation: ClosePanelAndLoadScene starts it, Update polls it, and loadScene loads the stored
 * sceneToLoad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Reign;
using System.IO;

public class InterfaceActions : MonoBehaviour
{

    public PopUpController popUp;

    public static bool albumKeylockForLoad = false;
    //INPUTS///////////////////////////////////////////////////////////////////////////////////////////////////////
    [SerializeField]                            // LOGIN
    private InputField username;                // INPUT USER
    [SerializeField]                            // LOGIN
    private InputField password;                // INPUT PASS
    [SerializeField]                            // RECUPERAR CONTRA
    private InputField rEmail;                  // INPUT EMAIL
    [SerializeField]                            // RECUPERAR CONTRA
    private Text emailRecuperar;
    [SerializeField]                            // REGISTRO
    private InputField usernameReg;              // INPUT USER
    [SerializeField]                            // REGISTRO
    private InputField emailForgorPassword;      // INPUT EMAIL      
    public InputField nameEdit;                 // INPUT NOMBRE
    public InputField lastnameEdit;             // INPUT APELLIDO
    public InputField passwordEdit;             // INPUT PASS
    public InputField phoneEdit;                // INPUT TELEFONO
    public InputField areaEdit;                 // INPUT AREA TELEFONO
    public InputField emailEdit;                // INPUT EMAIL!
    public Text birthDate_D_Edit;               // INPUT FECHA NACIMIENTO!
    public Text birthDate_M_Edit;               // INPUT FECHA NACIMIENTO!
    public Text birthDate_Y_Edit;               // INPUT FECHA NACIMIENTO!
    /// <summary>
    /// Stays null until SetGender runs, and DoEdit then sends null for gender.
    /// </summary>
    private string gender;                      // INPUT SEXO 
    private string country;                     // IMPUT PAIS
    /// <summary>
    /// Holds the dropdown index as text, not the carrier name: picking the third entry stores "2".
    /// </summary>
    private string carrier;                        // INPUT CARRIER       
    public Image ReignImage;                    // Picture Field
    private GameObject checkedButton;
    public bool doneIgnore = false;
    /// <summary>
    /// Written by SetCountry2 and read by SetMovileByCountry. It starts at 0, which no case
    /// matches, so the first carrier list is used until a country is chosen.
    /// </summary>
    private int selectedCountryId;
    /// <summary>
    /// These two are static because the nested DateCallback, a Java proxy with no reference to this
    /// component, writes them while ReciveDate reads them. selectedDate also seeds the dialog, so
    /// the dialog reopens on the last choice.
    /// </summary>
    private static System.DateTime selectedDate = System.DateTime.Now;
    private static bool dateChosen = false;

    /// <summary>
    /// Set by GetID and sent with the friend or email chosen afterwards, so GetID must run before
    /// SetFriendIdToUse or SetFriendWhithEmailIdToUse.
    /// </summary>
    public string selectedStickerID;
    public string selectedFriendID;
    public string selectedEmailToUse;

    /// <summary>
    /// Seconds between the repeated InstantiateParticle calls started in Start.
    /// </summary>
    public float particleCooldown;
    public bool doTouchAnimation;

    void Start()
    {

        // The opening panel's animator is switched on only when showOpeningPanel is set.
        if (showOpeningPanel == true)
        {
            openingPanel.GetComponent<Animator>().enabled = true;
        }
        // Touches are sampled on this fixed timer rather than every frame, and the first check
        // runs at once.
        InvokeRepeating("InstantiateParticle", 0.0f, particleCooldown);

    }



    #region Login

    public void showUIUser()   // Recuperar contraseña
    {
        // Copies the typed recovery email into the emailRecuperar label.
        emailRecuperar.text = rEmail.text;
    }
    public void DoLogIn()
    {
    }

    public void DoLogOut()
    {
        User.LogOut();
    }

    public void ShowLogin()         // LOGICA PARA LOS BOTONES INGRESAR Y CREAR CUENTA NUEVA -ANALYTICS
    {
        GoogleAnalyticsV4.instance.LogEvent("Flujo inicio/apertura app", "Inicio_Ingresar", "usuario registrado", 2);
    }   // EVENTO ANALYTICS

    public void ShowRegister()     // LOGICA PARA LOS BOTONES INGRESAR Y CREAR CUENTA NUEVA -ANALYTICS
    {
        GoogleAnalyticsV4.instance.LogEvent("Flujo inicio/apertura app", "Inicio_Crear una cuenta nueva", "registro de usuario", 3);
    }  // EVENTO ANALYTICS

    public void DoRegister()
    {
        // Registers with the username alone; EditMinimum is the call that sends email, password
        // and country.
        User.RegisterMinimum(usernameReg.text);

        GoogleAnalyticsV4.instance.LogEvent("Flujo Registro", "Registro_Ingreso nombre de usuario", "Boton continuar", 5);

    }   // EVENTO ANALYTICS

    public void DoForgotPassword()
    {
        User.ForgotPassword(emailForgorPassword.text);

        GoogleAnalyticsV4.instance.LogEvent("Flujo de login", "Login_Olvidaste tu contraseña", string.Empty, 5);

    }   // EVENTO ANALYTICS


    public void CheckButton(GameObject go)
    {
        checkedButton = go;
    }

    /// <summary>
    /// checkedButton must be set through CheckButton first, or this throws a null reference.
    /// </summary>
    public void CheckIfFieldIsEmpty(Text myText)
    {
        string myString = myText.text;
        // Spaces are stripped before the test, so a field of only spaces counts as empty and is
        // cleared. For example, "  " hides the button and leaves an empty label, while "a b" shows
        // the button and keeps the text as typed.
        myString = myString.Replace(" ", string.Empty);

        if (myString == string.Empty || string.IsNullOrEmpty(myText.text) || string.IsNullOrEmpty(myString))
        {
            myText.text = myString;
            checkedButton.SetActive(false);
        }
        else
        {
            checkedButton.SetActive(true);
        }
    }

    #endregion

    #region Gestion de cuentas

    public void DoCurrent()
    {
        User.DoCurrent();
    }

    public void IgnoreEmail()
    {
        // Fills the email field with a placeholder built from the user id, so EditMinimum has an
        // email to send when this step is skipped.
        emailEdit.text = "notRealEmailForUser" + User.data.id + "@gmail.com";

        GoogleAnalyticsV4.instance.LogEvent("Flujo Registro", "Registro_cual es tu e-mail_saltar", "Boton Saltar2", 6);

    }

    public void IgnoreCountry()
    {
        // An empty country is sent straight away through EditMinimum.
        country = string.Empty;
        GoogleAnalyticsV4.instance.LogEvent("Flujo Registro", "Registro_Elige Pais_saltar", "Boton Saltar", 10);
        EditMinimum();

    }

    public void EditMinimum()
    {
        // Sends whatever the fields hold now. country is null unless SetCountry, SetCountry2 or
        // IgnoreCountry ran first.
        User.EditUserMinimum(emailEdit.text, passwordEdit.text, country);
    }

    public void SetCountry(int myCountry)
    {
        country = myCountry.ToString();
    }

    public void SetCarrier(Dropdown drop)             // Set Carrier Dropdown
    {
        carrier = drop.value.ToString();
        drop.RefreshShownValue();
    }

    /// <summary>
    /// The dropdown index is mapped to the id of the matching Countrys entry; an out-of-range index
    /// keeps the previous selectedCountryId.
    /// </summary>
    public void SetCountry2(Dropdown drop)
    {
        // The dropdown's order must match the myCountry list on the object named Managger, since
        // the dropdown index is used directly as the list index.
        List<Countrys> tempList = GameObject.Find("Managger").GetComponent<CheckForCountry>().myCountry;

        if (drop.value >= 0 && drop.value < tempList.Count)
        {
            // Ids are stored as text and parsed here; for example, entry 2 with id "6" gives
            // selectedCountryId 6.
            selectedCountryId = int.Parse(tempList[drop.value].id);
        }
        country = selectedCountryId.ToString();
        GoogleAnalyticsV4.instance.LogEvent("Flujo Registro", "Registro_Elige Pais_continuar", "Boton continuar", 9);
        drop.RefreshShownValue();
    }

    /// <summary>
    /// Picks the carrier list from selectedCountryId, the country id stored by SetCountry2, so SetCountry2
    /// must run first. Ids not listed fall back to the first list.
    /// </summary>
    public void SetMovileByCountry(Dropdown drop)
    {
        List<string> ArgenList = new List<string>()
        {
            "Claro",
            "Movistar",
            "Personal",
            "Elige Aqui"
        };

        List<string> BrazilList = new List<string>()
        {
            "Claro",
            "Vivo",
            "Oi",
            "Elige Aqui"
        };

        List<string> ChileList = new List<string>()
        {
            "Claro",
            "Movistar",
            "Entel",
            "Elige Aqui"
        };

        List<string> ColomList = new List<string>()
        {
            "Claro",
            "Movistar",
            "Tigo",
            "Elige Aqui"
        };

        List<string> EcuadorList = new List<string>()
        {
            "Claro",
            "Tigo",
            "Movistar",
            "Elige Aqui"
        };

        List<string> MexiList = new List<string>()
        {
            "Movistar",
            "Telcel",
            "Nextel",
            "Elige Aqui"
        };

        List<string> PanamaList = new List<string>()
        {
            "Claro",
            "Movistar",
            "Elige Aqui"
        };

        List<string> paraguayList = new List<string>()
                {
                    "Movistar",
                    "Elige Aqui"
                };

        List<string> carriers = new List<string>();

        // Each case picks a list and the index of its last entry, the "Elige Aqui" prompt: the
        // four-entry lists give 3, Panama's three entries give 2, and Paraguay's two give 1.
        switch (selectedCountryId)
        {
            case 4:
                carriers = ArgenList;
                drop.value = 3;
                break;
            case 5:
                carriers = BrazilList;
                drop.value = 3;
                break;
            case 6:
                carriers = ChileList;
                drop.value = 3;
                break;
            case 7:
                carriers = ColomList;
                drop.value = 3;
                break;
            case 8:
                carriers = EcuadorList;
                drop.value = 3;
                break;
            case 9:
                carriers = MexiList;
                drop.value = 3;
                break;
            case 10:
                carriers = PanamaList;
                drop.value = 2;
                break;
            case 23:
                carriers = paraguayList;
                drop.value = 1;
                break;

            default:
                carriers = ArgenList;
                drop.value = 3;
                break;
        }
        // The old options are dropped before the new list is added, so entries from a previous
        // country do not remain.
        drop.options.Clear();
        foreach (string item in carriers)
        {
            drop.options.Add(new Dropdown.OptionData(item));
        }

        // Now that the new options exist, the index is set again with the same values as above, so
        // it points at the prompt in the new list.
        switch (selectedCountryId)
        {
            case 4:
                drop.value = 3;
                break;
            case 5:
                drop.value = 3;
                break;
            case 6:
                drop.value = 3;
                break;
            case 7:
                drop.value = 3;
                break;
            case 8:
                drop.value = 3;
                break;
            case 9:
                drop.value = 3;
                break;
            case 10:
                drop.value = 2;
                break;
            case 23:
                drop.value = 1;
                break;

            default:
                drop.value = 3;
                break;
        }

        drop.RefreshShownValue();
    }

    public void SetGender(bool myGender)
    {
        if (myGender)
        {
            gender = "M";
        }
        else
        {
            gender = "F";
        }
    }

    public void DoEdit()
    {
        // Joins the three labels as day-month-year; labels 07, 03 and a year Y give 07-03-Y.
        string birthDate = birthDate_D_Edit.text + "-" + birthDate_M_Edit.text + "-" + birthDate_Y_Edit.text;

        // Only keys already present in User.userData are sent, each replaced by its form value. A
        // form value whose key is absent there is dropped.
        Dictionary<string, string> myDictionary = User.userData;
        Dictionary<string, string> toSendDictionary = new Dictionary<string, string>();

        foreach (KeyValuePair<string, string> item in myDictionary)
        {
            string key = item.Key;
            string value = item.Value;
            if (key == "image")
            {
                // The image entry is sent with a null value; the picture itself is sent by
                // ChangeProfilePick through EditUserImage.
                value = null;
                toSendDictionary.Add(key, value);
            }

            if (key == "birthDate")
            {
                toSendDictionary.Add(key, birthDate);
            }

            if (key == "email")
            {
                toSendDictionary.Add(key, emailEdit.text);
            }

            if (key == "firstName")
            {
                toSendDictionary.Add(key, nameEdit.text);
            }

            if (key == "lastName")
            {
                toSendDictionary.Add(key, lastnameEdit.text);
            }

            if (key == "gender")
            {
                toSendDictionary.Add(key, gender);
            }

            if (key == "areaCode")
            {
                toSendDictionary.Add(key, areaEdit.text);
            }

            if (key == "phone")
            {
                toSendDictionary.Add(key, phoneEdit.text);
            }

            if (key == "pais")
            {
                toSendDictionary.Add(key, country);
            }

            if (key == "carrier")
            {
                toSendDictionary.Add(key, carrier);
            }

            // Username and password keep their stored values.
            if (key == "username" || key == "password")
            {
                toSendDictionary.Add(key, value);
            }
        }
        User.EditUser(toSendDictionary);
    }

    /// <summary>
    /// Resends the stored profile fields so the server call can go with the new image; the birth
    /// date goes as day-month-year, as DoEdit sends it.
    /// </summary>
    public void ChangeProfilePick()
    {
        Dictionary<string, string> myDictionary = User.userData;
        Dictionary<string, string> toSendDictionary = new Dictionary<string, string>();

        foreach (KeyValuePair<string, string> item in myDictionary)
        {
            string key = item.Key;
            string value = item.Value;
            if (key == "username" || key == "password" || key == "firstName" || key == "lastName" || key == "email" || key == "gender" || key == "areaCode" || key == "phone" || key == "country" || key == "carrier")
            {
                toSendDictionary.Add(key, value);
            }
            if (key == "birthDate")
            {

                toSendDictionary.Add(key, User.data.birthDateTime.ToString("dd-MM-yyyy"));
            }
        }
        User.EditUserImage(toSendDictionary);
    }

    /// <summary>
    /// Called every 0.35 s from OpenDatePicker; it copies selectedDate into the labels and stops
    /// once the callback has set dateChosen.
    /// </summary>
    private void ReciveDate()
    {
        // The labels are written unpadded here, so day 5 shows as "5", whereas CargarDay would
        // show "05".
        birthDate_D_Edit.text = selectedDate.Day.ToString();
        birthDate_M_Edit.text = selectedDate.Month.ToString();
        birthDate_Y_Edit.text = selectedDate.Year.ToString();
        // The check comes after the write, so the pass that sees dateChosen has already copied the
        // chosen date.
        if (dateChosen == true)
        {
            CancelInvoke("ReciveDate");
        }
    }

    public void OpenDayPicker()
    {
        // Offers 1 to 31 for every month; the list does not depend on the chosen month or year.
        string[] days = new string[31];
        for (int i = 0; i < days.Length; i++)
        {
            days[i] = (i + 1).ToString();

        }
        AndroidNativeFunctions.ShowAlertList("Día", days, OnDaySelected);
    }

    public void OpenMonthPicker()
    {
        string[] months = new string[12];
        for (int i = 0; i < months.Length; i++)
        {
            months[i] = (i + 1).ToString();

        }
        AndroidNativeFunctions.ShowAlertList("Mes", months, OnMonthSelected);
    }

    public void OpenYearPicker()
    {
        string[] years = new string[100];
        for (int i = 0; i < years.Length; i++)
        {
            // Index 0 is the current year, and index 99 is 99 years before it.
            years[i] = (System.DateTime.Now.Year - i).ToString();

        }
        AndroidNativeFunctions.ShowAlertList("Año", years, OnYearSelected);
    }

    private void OnDaySelected(string s)
    {
        // The list callback comes from the Android side, so the label change is queued for the
        // main thread. The lock guards the shared queue against being read at the same time.
        lock (DoOnMainThread.ExecuteOnMainThread)
        DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
        {

            StartCoroutine(CargarDay(s));


        });
    }

    private void OnMonthSelected(string s)
    {
        lock (DoOnMainThread.ExecuteOnMainThread)
        DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
        {

            StartCoroutine(CargarMonth(s));


        });
    }

    private void OnYearSelected(string s)
    {
        lock (DoOnMainThread.ExecuteOnMainThread)
        DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
        {

            StartCoroutine(CargarYear(s));


        });
    }

    IEnumerator CargarDay(string s)
    {

        // Pads one digit to two: "7" becomes "07", and "12" stays as it is.
        if (s.Length < 2)
        {
            birthDate_D_Edit.text = "0" + s;
        }
        else
        {
            birthDate_D_Edit.text = s;
        }

        // The label is set on the coroutine's first step, before this yield; the yield only ends
        // the coroutine a frame later.
        yield return null;
    }

    IEnumerator CargarMonth(string s)
    {
        if (s.Length < 2)
        {
            birthDate_M_Edit.text = "0" + s;
        }
        else
        {
            birthDate_M_Edit.text = s;
        }

        yield return null;
    }

    IEnumerator CargarYear(string s)
    {
        birthDate_Y_Edit.text = s;
        yield return null;
    }

    public void OpenDatePicker()
    {
 
        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            // Android months are zero-based, hence Month - 1.
            AndroidJavaObject dialog = new AndroidJavaObject("android.app.DatePickerDialog", activity, new DateCallback(), selectedDate.Year, selectedDate.Month - 1, selectedDate.Day);
            dialog.Call("show");
            // Cleared before polling starts, so a choice from an earlier dialog does not stop
            // ReciveDate at once.
            dateChosen = false;
            // This runs on Android's UI thread: the polling is started from Unity's main thread.
            lock (DoOnMainThread.ExecuteOnMainThread)
            DoOnMainThread.ExecuteOnMainThread.Enqueue(() => InvokeRepeating("ReciveDate", 0f, 0.35f));

        }));
    }

    public void OpenSelectList()
    {       

    }

    public void OpenGallery()
    {
        // Opens the picture dialog for png and jpeg files; the result arrives in
        // imageLoadedCallback.
        StreamManager.LoadFileDialog(FolderLocations.Pictures, 512, 512, new string[] { ".png", ".jpg", ".jpeg" }, imageLoadedCallback);
    }

    private void imageLoadedCallback(Stream stream,  bool succeeded)
    {
      // A cancelled or failed dialog gives no stream: the picture stays as it is.
      if (!succeeded || stream == null)
          return;

      // Reads the whole stream into one buffer sized from stream.Length.
      var bytes = new byte[stream.Length];
        stream.Read(bytes, 0, bytes.Length);

        global::ExifLib.JpegInfo picAux =  global::ExifLib.ExifReader.ReadJpeg(bytes, "Avatar");
        // Saving the file and updating the server run as a coroutine on this component.
        StartCoroutine(save_png_player(bytes));

        if (stream != null)
            stream.Dispose();
    }

    private IEnumerator save_png_player(byte[] bytes)
    {
        // Overwrites the same ProfilePic_01.png that LoadingScreen writes after a download. One
        // frame later it resends the profile through ChangeProfilePick.
        File.WriteAllBytes(Application.persistentDataPath + "/ProfilePic_01.png", bytes);
        yield return null;
        ChangeProfilePick();
    }

    #endregion

    #region Album

    public void LoadAlbum(int id)
    {
        AlbumUI.FindMatchingAlbum(id);
    }
    #endregion

    #region desafios

    public void DesafiosIntantiate()
    {
        // Loads the StikersDisponibles prefab from Resources under BodyStickerDisponibles and
        // centres it on its parent's anchor.
        GameObject stickerDisp = Instantiate(Resources.Load("StikersDisponibles"), GameObject.Find("BodyStickerDisponibles").GetComponent<RectTransform>()) as GameObject;
        stickerDisp.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

    }

    public void GetID(StickerHolder sh)
    {

        // Both GetID overloads set selectedStickerID, either from a holder's sticker data or from
        // a plain id.
        selectedStickerID = sh.GetNewHolderStickerData().id.ToString();
    }

    public void GetID(string id)
    {
        selectedStickerID = id;
    }

    public void SetFriendIdToUse(AmigosADesafiar amigo)
    {
        selectedFriendID = amigo.friendID.ToString();       

            // The active scene's name decides whether a challenge or an exchange is sent; in any
            // other scene only selectedFriendID changes.
            if (SceneManager.GetActiveScene().name == "Desafios")
            {
                Desafios.EnviarDesafio(selectedFriendID, selectedStickerID);
            }
        
        if (SceneManager.GetActiveScene().name == "Intercambios")
        {
            Intercambios.EnviarIntercambio(selectedFriendID, selectedStickerID);
        }
    }


    public void SetFriendIdToUse(AmigosAIntercambiar amigo)
    {
        selectedFriendID = amigo.friendID.ToString();

        if (SceneManager.GetActiveScene().name == "Desafios")
        {
            Desafios.EnviarDesafio(selectedFriendID, selectedStickerID);
        }

        if (SceneManager.GetActiveScene().name == "Intercambios")
        {
            Intercambios.EnviarIntercambio(selectedFriendID, selectedStickerID);
        }
    }

    public void SetFriendWhithEmailIdToUse(Text txt)
    {
        selectedEmailToUse = txt.text;
        // The text's parent must carry an InputField, which is emptied once the email has been
        // taken.
        txt.transform.parent.GetComponent<InputField>().text = string.Empty;

        Desafios.IniciarByaEmail(selectedEmailToUse, selectedStickerID);
    }

    #endregion

    #region Animaciones

    private void InstantiateParticle()
    {
        // Spawns LunaParticle under Canvas at the first touch, and only while doTouchAnimation is
        // on.
        if (Input.touchCount > 0 && doTouchAnimation == true)
        {
            GameObject particle = Instantiate(Resources.Load("LunaParticle"), GameObject.Find("Canvas").GetComponent<RectTransform>()) as GameObject;
            particle.transform.position = Input.GetTouch(0).position;
        }
    }

    public void TutorialCall(string name)
    {
        TutorialManager Tutorial;
        // TutorialManager is looked up by name on each call.
        Tutorial = GameObject.Find("TutorialManager").GetComponent<TutorialManager>();
        Tutorial.NewTutorial(name);
    }
    #endregion

    #region Load Scenes

    private void Update()
    {

        if (BlackPanel != null)
        {
            // Copies blackPanelValue into the material's _Radius every frame, so changing
            // blackPanelValue changes the panel's shader.
            BlackPanel.SetFloat("_Radius", blackPanelValue);
        }

        // animActivated is cleared before loading, so the scene loads only once per
        // ClosePanelAndLoadScene call.
        if (blackPanel2 && animActivated)
        {
            if (panelAnimator.GetCurrentAnimatorStateInfo(0).length < panelAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime)
            {
                animActivated = false;
                loadScene();
            }
        }
        DoOnMainThread.Actualizar();
    }

    public void DoLoadScene(string lvl)
    {
        // Loads at once, with no panel animation.
        SceneManager.LoadScene(lvl);
    }



    public void DoLoadSceneAsync(string lvl)
    {
        // Plays the BlackPanel animation and stores the scene name; this method loads nothing
        // itself, loadScene does.
        if (blackAnimator != null)
        {
            blackAnimator.Play("BlackPanel", 0);
        }

        sceneToLoad = lvl;
    }

    public Animator blackAnimator;
    public Material BlackPanel;
    public float blackPanelValue;
    private string sceneToLoad;
    public GameObject blackPanel2;
    public GameObject openingPanel;
    public bool showOpeningPanel;

    public void SetButtonCenterActive(bool IsActive)
    {
        // Shows or hides the first child of blackPanel2.
        blackPanel2.transform.GetChild(0).gameObject.SetActive(IsActive);
    }

    public void ClosePanelAndLoadScene(string level)
    {
        // Without blackPanel2, sceneToLoad is stored but Update never loads it, because Update's
        // check needs the panel.
        if (blackPanel2)
        {
            blackPanel2.SetActive(true);
            // The animator is fetched and enabled here, and Update polls this same animator until
            // the state ends.
            panelAnimator = blackPanel2.GetComponent<Animator>();
            panelAnimator.enabled = true;
            panelAnimator.Play("BlackPanel2B", 0);
            animActivated = true;
        }
        sceneToLoad = level;
    }
    private bool animActivated = false;
    private Animator panelAnimator;
    public void loadScene()
    {
        // Uses the name stored by DoLoadSceneAsync or ClosePanelAndLoadScene.
        SceneManager.LoadScene(sceneToLoad);
    }
    #endregion

    public void LogEvent(string eventString)
    {
        if (string.IsNullOrEmpty(eventString))
            return;

        // Expects category;action;label;value. "A;B;C;4" logs value 4, "A;B" logs an empty label
        // and 0, and a fourth part that is not an integer makes int.Parse throw.
        string[] tokens = eventString.Split(new char[] { ';' });
        string category = tokens.Length >= 1 ? tokens[0] : string.Empty;
        string action = tokens.Length >= 2 ? tokens[1] : string.Empty;
        string label = tokens.Length >= 3 ? tokens[2] : string.Empty;
        int value = tokens.Length >= 4 ? int.Parse(tokens[3]) : 0;

        GoogleAnalyticsV4.instance.LogEvent(category, action, label, value);
    }

    class DateCallback : AndroidJavaProxy
    {
        /// <summary>
        /// Implements the Java OnDateSetListener interface, so Android calls onDateSet by name when
        /// the user confirms a date.
        /// </summary>
        public DateCallback() : base("android.app.DatePickerDialog$OnDateSetListener") { }


        void onDateSet(AndroidJavaObject view, int dayOfMonth, int monthOfYear, int year)
        {

            // The listener's second argument is the zero-based month, so one is added.
            // selectedDate and dateChosen are static, the only state this nested class can reach.
            selectedDate = new System.DateTime(dayOfMonth, monthOfYear + 1, year);
            dateChosen = true;

        }
    }
}
