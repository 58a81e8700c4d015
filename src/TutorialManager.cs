/*
 * Shows one-time tutorial overlays per scene and keeps per-user flags recording which have been
 * seen. The flags live in PlayerPrefs as "true"/"false" strings and are mirrored to a JSON file in
 * persistentDataPath named after the user id. On start the file is copied into PlayerPrefs, or
 * defaults are written if it cannot be read. Update watches for scene changes and, once the flags
 * are ready, creates the matching overlay prefab, marks it seen and saves. DoStep pages through
 * the overlay's inner pages, and ResetTutorialSettings destroys it at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// Current scene, read every frame by CheckForScene.
	/// </summary>
	private string mySceneName;
	/// <summary>
	/// Scene that Update last handled; it starts null, so the first frame after flagsReady is
	/// evaluated.
	/// </summary>
	private string lastSceneName;
	/// <summary>
	/// Overlay on screen; a new overlay replaces this reference without destroying the old one.
	/// </summary>
	private GameObject go;
	private bool flagsReady = false;
	/// <summary>
	/// Index into stepsChilds of the page on screen.
	/// </summary>
	public int myPos = 0;
	/// <summary>
	/// Direct children of the overlay, except any named "Interactuable".
	/// </summary>
	public List<GameObject> steps = new List<GameObject>();
	/// <summary>
	/// Children of the last entry in steps, which are the pages DoStep moves through.
	/// </summary>
	public List<GameObject> stepsChilds= new List<GameObject>();
	/// <summary>
	/// Counts up while steps are collected; LookForChilds then sets it to steps.Count - 1.
	/// </summary>
	public int index = -1;

	void Start()
	{
	    // Keeping this object across scene loads is what lets Update notice scene changes and keep
	    // the flags in memory.
	    DontDestroyOnLoad(this);
		// Update does nothing until this coroutine sets flagsReady, so no overlay can appear before the
		// flags are loaded or reset to defaults.
		StartCoroutine(CheckForJson());
	}

	private IEnumerator CheckForJson()
	{
		WWW www = new WWW("file://" + Application.persistentDataPath + "/TutorialData-"+ User.data.id + ".json");
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			// This coroutine reads the same file a second time. flagsReady is set on the next line
			// before that read finishes, so Update may briefly see the PlayerPrefs values left
			// from an earlier user.
			StartCoroutine(LoadFromJson());
		}
		else
		{
			// With no readable file, every flag is set to "false" and GetPlayerPref then writes
			// them out, creating the file.
			SetPlayerPrefToDefault();
			GetPlayerPref();
		}

		flagsReady = true;
	}

	/// <summary>
	/// Overwrites the user's file synchronously with the serialized flags.
	/// </summary>
	private void SaveToJson(TutorialData tD)
	{
		string jsonPath = Application.persistentDataPath + "/TutorialData-"+ User.data.id + ".json";
		string jsonString = JsonUtility.ToJson(tD);
		System.IO.File.WriteAllText(jsonPath, jsonString);
	}

	/// <summary>
	/// On a successful read, the file's values are copied into PlayerPrefs. In every case the
	/// current PlayerPrefs are then written back to the file.
	/// </summary>
	private IEnumerator LoadFromJson()
	{
		WWW www = new WWW("file://" + Application.persistentDataPath + "/TutorialData-" + User.data.id + ".json");
		yield return www;
        
        TutorialData tD = new TutorialData();
        
        if (string.IsNullOrEmpty(www.error))
        {
            tD = JsonUtility.FromJson<TutorialData>(www.text);
            SetDataFromJson(tD);
        }
		GetPlayerPref();
	}
    
    /// <summary>
    /// Copies each JSON field into its PlayerPrefs key, then flushes PlayerPrefs to storage.
    /// </summary>
    private void SetDataFromJson(TutorialData tD)
    {
	    PlayerPrefs.SetString("TutorialHome", tD.tutorialHome);
	    PlayerPrefs.SetString("TutorialDesafios", tD.tutorialDesafios);
	    PlayerPrefs.SetString("TutorialIntercambios", tD.tutorialIntercambios);
	    PlayerPrefs.SetString("TutorialFiguritas", tD.tutorialFiguritas);
	    PlayerPrefs.SetString("TutorialNotificaciones", tD.tutorialNotificaciones);
	    PlayerPrefs.SetString("TutorialLogros", tD.tutorialLogros);
	    PlayerPrefs.SetString("TutorialPerfil", tD.tutorialPerfil);
        PlayerPrefs.SetString("CanvasMainCreditos", tD.tutoCreditos);
        PlayerPrefs.SetString("CanvasTutorialHomeCanjearPaquete", tD.tutoPaquete);
        PlayerPrefs.SetString("CanvasTutorialHomePremium", tD.tutoPremium);
        PlayerPrefs.SetString("CanvasTutorialPerfilRanking", tD.tutoRanking);
        PlayerPrefs.SetString("CanvasTutorialPerfilEdit", tD.tutoEdit);
	    
	    PlayerPrefs.Save();
    }

	/// <summary>
	/// Marks all twelve tutorials as not seen and flushes.
	/// </summary>
	private void SetPlayerPrefToDefault()
	{
		PlayerPrefs.SetString("TutorialHome", "false");
		PlayerPrefs.SetString("TutorialDesafios", "false");
		PlayerPrefs.SetString("TutorialIntercambios", "false");
		PlayerPrefs.SetString("TutorialFiguritas", "false");
		PlayerPrefs.SetString("TutorialNotificaciones", "false");
		PlayerPrefs.SetString("TutorialLogros", "false");
		PlayerPrefs.SetString("TutorialPerfil", "false");
		PlayerPrefs.SetString("CanvasMainCreditos", "false");
		PlayerPrefs.SetString("CanvasTutorialHomeCanjearPaquete", "false");
		PlayerPrefs.SetString("CanvasTutorialHomePremium", "false");
		PlayerPrefs.SetString("CanvasTutorialPerfilRanking", "false");
		PlayerPrefs.SetString("CanvasTutorialPerfilEdit", "false");
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Writes one key and flushes PlayerPrefs to storage.
	/// </summary>
	private void SavePlayerPref(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Gathers the twelve flags from PlayerPrefs, tags them with the user id and saves them as
	/// JSON. A key never set reads as an empty string.
	/// </summary>
	private void GetPlayerPref()
	{
		string tutorialHome = PlayerPrefs.GetString("TutorialHome");
		string tutorialDesafios = PlayerPrefs.GetString("TutorialDesafios");
		string tutorialIntercambios = PlayerPrefs.GetString("TutorialIntercambios");
		string tutorialFiguritas = PlayerPrefs.GetString("TutorialFiguritas");
		string tutorialNotificaciones = PlayerPrefs.GetString("TutorialNotificaciones");
		string tutorialLogros = PlayerPrefs.GetString("TutorialLogros");
		string tutorialPerfil = PlayerPrefs.GetString("TutorialPerfil");
        string tutorialCredit = PlayerPrefs.GetString("CanvasMainCreditos");
        string tutorialDeCanjear = PlayerPrefs.GetString("CanvasTutorialHomeCanjearPaquete");
        string tutorialDePremium = PlayerPrefs.GetString("CanvasTutorialHomePremium");
        string TutorialDeRankings = PlayerPrefs.GetString("CanvasTutorialPerfilRanking");
        string TutorialDeEdit = PlayerPrefs.GetString("CanvasTutorialPerfilEdit");

		TutorialData tD = new TutorialData();
		tD.tutorialHome = tutorialHome;
		tD.tutorialDesafios = tutorialDesafios;
		tD.tutorialIntercambios = tutorialIntercambios;
		tD.tutorialFiguritas = tutorialFiguritas;
		tD.tutorialNotificaciones = tutorialNotificaciones;
		tD.tutorialLogros = tutorialLogros;
		tD.tutorialPerfil = tutorialPerfil;
		tD.tutoCreditos = tutorialCredit;
		tD.tutoPaquete = tutorialDeCanjear;
		tD.tutoPremium = tutorialDePremium;
		tD.tutoRanking = TutorialDeRankings;
		tD.tutoEdit = TutorialDeEdit;
		tD.userID = User.data.id;
		
		SaveToJson(tD);
	}

	/// <summary>
	/// Acts only on a frame where the scene name differs from the one last handled, and only after
	/// the flags are ready. lastSceneName is updated whether or not an overlay appears, so each
	/// scene entry is evaluated once.
	/// </summary>
	void Update()
	{
		CheckForScene();
		if (lastSceneName != mySceneName && flagsReady)
		{
			string tutorialHome = PlayerPrefs.GetString("TutorialHome");
			string tutorialDesafios = PlayerPrefs.GetString("TutorialDesafios");
			string tutorialIntercambios = PlayerPrefs.GetString("TutorialIntercambios");
			string tutorialFiguritas = PlayerPrefs.GetString("TutorialFiguritas");
			string tutorialNotificaciones = PlayerPrefs.GetString("TutorialNotificaciones");
			string tutorialLogros = PlayerPrefs.GetString("TutorialLogros");
			string tutorialPerfil = PlayerPrefs.GetString("TutorialPerfil");

			// Menu shows its tutorial whatever the previous scene was. Desafios and Intercambios
			// show theirs only when entered straight from Menu; otherwise their flag stays "false"
			// for a later visit.
			if (mySceneName == "Menu" && tutorialHome == "false")
			{
				steps.Clear();
				go = Instantiate(Resources.Load("CanvasTutorialHome") as GameObject);
				go.transform.SetAsLastSibling();
                for (int i = 0; i < go.transform.childCount; i++)
                {
                    if (go.transform.GetChild(i).name != "Interactuable")
                    {
                        steps.Add(go.transform.GetChild(i).gameObject);
                        index++;
                    }
                }
				// The flag is set as soon as the overlay appears, so leaving mid-tutorial does not
				// bring it back. GetPlayerPref then mirrors the change to JSON, and LookForChilds
				// shows the first page.
				PlayerPrefs.SetString("TutorialHome", "true");
				PlayerPrefs.Save();
				GetPlayerPref();
				LookForChilds();
			}
			else if (mySceneName == "Desafios" && tutorialDesafios == "false" && lastSceneName == "Menu")
			{
				steps.Clear();
				go = Instantiate(Resources.Load("CanvasTutorialDesafios") as GameObject);
				go.transform.SetAsLastSibling();
                for (int i = 0; i < go.transform.childCount; i++)
                {
                    if (go.transform.GetChild(i).name != "Interactuable")
                    {
                        steps.Add(go.transform.GetChild(i).gameObject);
                        index++;
                    }
                }
				PlayerPrefs.SetString("TutorialDesafios", "true");
				PlayerPrefs.Save();
				GetPlayerPref();
				LookForChilds();
			}
			else if (mySceneName == "Intercambios" && tutorialIntercambios == "false" && lastSceneName == "Menu")
			{
				steps.Clear();
				go = Instantiate(Resources.Load("CanvasTutorialIntercambios") as GameObject);
				go.transform.SetAsLastSibling();
                for (int i = 0; i < go.transform.childCount; i++)
                {
                    if (go.transform.GetChild(i).name != "Interactuable")
                    {
                        steps.Add(go.transform.GetChild(i).gameObject);
                        index++;
                    }
                }
				PlayerPrefs.SetString("TutorialIntercambios", "true");
				PlayerPrefs.Save();
				GetPlayerPref();
				LookForChilds();
			}
			else if (mySceneName == "My Stickers" && tutorialFiguritas == "false")
			{
				steps.Clear();
				go = Instantiate(Resources.Load("CanvasTutorialFiguritasMain") as GameObject);
				go.transform.SetAsLastSibling();
                for (int i = 0; i < go.transform.childCount; i++)
                {
                    if (go.transform.GetChild(i).name != "Interactuable")
					{
                        steps.Add(go.transform.GetChild(i).gameObject);
                        index++;
                    }
                }
				PlayerPrefs.SetString("TutorialFiguritas", "true");
				PlayerPrefs.Save();
				GetPlayerPref();
				LookForChilds();
			}
			else if (mySceneName == "Achievements" && tutorialLogros == "false")
			{
				steps.Clear();
				go = Instantiate(Resources.Load("CanvasMainLogros") as GameObject);
				go.transform.SetAsLastSibling();
                for (int i = 0; i < go.transform.childCount; i++)
                {
                    if (go.transform.GetChild(i).name != "Interactuable")
					{
                        steps.Add(go.transform.GetChild(i).gameObject);
                        index++;
                    }
                }
				PlayerPrefs.SetString("TutorialLogros", "true");
				PlayerPrefs.Save();
				GetPlayerPref();
				LookForChilds();
			}
			else if (mySceneName == "Notifications" && tutorialNotificaciones == "false")
			{
				steps.Clear();
				go = Instantiate(Resources.Load("CanvasTutorialNotifications") as GameObject);
				go.transform.SetAsLastSibling();
                for (int i = 0; i < go.transform.childCount; i++)
                {
                    if (go.transform.GetChild(i).name != "Interactuable")
					{
                        steps.Add(go.transform.GetChild(i).gameObject);
                        index++;
                    }
                }
				PlayerPrefs.SetString("TutorialNotificaciones", "true");
				PlayerPrefs.Save();
				GetPlayerPref();
				LookForChilds();
			}
			else if (mySceneName == "Perfil" && tutorialPerfil == "false")
			{
				steps.Clear();
				go = Instantiate(Resources.Load("CanvasTutorialPerfilMain") as GameObject);
				go.transform.SetAsLastSibling();
                for (int i = 0; i < go.transform.childCount; i++)
                {
                    if (go.transform.GetChild(i).name != "Interactuable")
					{
                        steps.Add(go.transform.GetChild(i).gameObject);
                        index++;
                    }
                }
				PlayerPrefs.SetString("TutorialPerfil", "true");
				PlayerPrefs.Save();
				GetPlayerPref();
				LookForChilds();
			}
			lastSceneName = mySceneName;
		}
	}
    
    /// <summary>
    /// Works like the scene branches in Update, but keyed by prefab name, which is also the
    /// PlayerPrefs key. It shows the overlay only when the stored value is exactly "false", so a
    /// key that was never set, which reads as "", shows nothing.
    /// </summary>
    public void NewTutorial(string name)
    {
        string tuto = PlayerPrefs.GetString(name);
        if (tuto == "false")
        {
            steps.Clear();
            go = Instantiate(Resources.Load(name) as GameObject);
            go.transform.SetAsLastSibling();
            
            for (int i = 0; i < go.transform.childCount; i++)
            {
                if (go.transform.GetChild(i).name != "Interactuable")
                {
                    steps.Add(go.transform.GetChild(i).gameObject);
                    index++;
                }
            }
            
            PlayerPrefs.SetString(name, "true");
            PlayerPrefs.Save();
            GetPlayerPref();
            LookForChilds();
        }
    }

	void CheckForScene()
	{
		mySceneName = SceneManager.GetActiveScene().name;
	}

	/// <summary>
	/// If steps is empty, index becomes -1 and stepsChilds stays empty, so DoStep does nothing.
	/// </summary>
	void LookForChilds()
	{
		// Points index at the newest step, the last one in steps.
		index = steps.Count - 1;
		stepsChilds.Clear();
		int count = 0;
		// Unity's bool conversion on steps[index] is false for a destroyed object.
		if (index >= 0 && index < steps.Count && steps[index])
		{
			count = steps[index].transform.childCount;

			for (int i = 0; i < count; i++)
			{
				stepsChilds.Add(steps[index].transform.GetChild(i).gameObject);
			}

			for (int i = 0; i < stepsChilds.Count; i++)
			{
				stepsChilds[i].SetActive(false);
			}
            
			if (stepsChilds.Count > 0 && stepsChilds[0])
			{
				stepsChilds[0].SetActive(true);
			}
		}
	}

	public void DoStep(int direction)
	{
		// If several pages are active, the last one wins. If none is active, myPos keeps its
		// earlier value.
		for (int i = 0; i < stepsChilds.Count; i++)
		{
			if (stepsChilds[i].activeSelf)
			{
				myPos = i;
			}
		}

		if (stepsChilds.Count > 0)
		{
			// Example with 3 pages: on page 2, DoStep(1) gives myPos 3 > 2, so the overlay is
			// destroyed. Moving back from page 0 stays on page 0. A direction of 0 falls to the
			// else branch and re-shows the same page.
			if (direction > 0)
			{
				stepsChilds[myPos].SetActive(false);
				myPos += direction;

				if (myPos > stepsChilds.Count - 1)
				{
					ResetTutorialSettings();
				}
				else
				{
					stepsChilds[myPos].SetActive(true);
				}
			}
			else
			{
				stepsChilds[myPos].SetActive(false);
				myPos += direction;

				if (myPos < 0)
				{
					myPos = 0;
				}

				stepsChilds[myPos].SetActive(true);
			}
		}
	}

	/// <summary>
	/// Sets the page position and index back and destroys the overlay; LookForChilds points index
	/// at the newest step again.
	/// </summary>
	public void ResetTutorialSettings()
	{
		myPos = 0;
		index = -1;
		Destroy(go);
	}
}
