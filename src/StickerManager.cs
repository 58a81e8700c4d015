/*
 * Drives the sticker grid that several scenes share. On Start it uses the active scene's name to
 * choose which count requests and which first list to send. Every list response goes through
 * CallbackCargaInicialDePrueba into the static stickersData dictionary and into the StickerHolder
 * components on a fixed pool of holder GameObjects. Long lists reuse that pool: each frame, Update
 * calls CheckRowPos, which clamps the row container and moves the row that crossed the top or
 * bottom limit to the other end, shifting holder IDs so the holders show the next or previous
 * data. Album data takes its own path (CallbackAlbumDataFill, Fill, FillAllHolders), which can
 * gather stickers into special multi-sticker holders. Static coroutines and StickTheSticker pass
 * their state through shared static fields, so they expect one request at a time.
 */
using System;
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Linq;

public class StickerManager : MonoBehaviour
{
	/// <summary>
	/// Set in the private constructor to the most recently constructed StickerManager. Static
	/// callbacks such as CallbackPegarFigurita reach scene objects through it, so a scene that
	/// pastes stickers needs one StickerManager alive.
	/// </summary>
	public static StickerManager instance
	{
		get;
		private set;
	}

	private StickerManager()
	{
		instance = this;
	}

	/// <summary>
	/// Keyed by sticker id and shared by all instances and scenes. It is cleared before each
	/// category load and again when a list response arrives. CargarStickersObjects scans ids from 0
	/// up to lastStickerDataIdLoaded against it.
	/// </summary>
	public static Dictionary<int, StickerData> stickersData = new Dictionary<int, StickerData>();
	/// <summary>
	/// Upper bound on how many Sticker objects one CargarStickersObjects call creates before it
	/// returns.
	/// </summary>
	private static int stickerBufferLimit = 14;
	/// <summary>
	/// Highest sticker id seen in the last load. It is the upper bound of the id scan in
	/// CargarStickersObjects, so ids above it are never visited.
	/// </summary>
	private static int lastStickerDataIdLoaded;
	private static int lastStickerNumberloaded = 0;
	/// <summary>
	/// Starts at -1 because GetNextSticker increments before indexing, so the first call reads
	/// index 0.
	/// </summary>
	private static int lastStickerRequested = -1;
	/// <summary>
	/// Handshake flag for the static coroutines. Each coroutine sets it to false, fires its request
	/// and waits until the matching static callback sets it to true. All four coroutines share this
	/// flag with results and operationDone.
	/// </summary>
	private static bool isResultReady = false;
	private static bool debugFlag = true;

	/// <summary>
	/// Filled by the static list callbacks and handed to the coroutine callback once isResultReady
	/// is true. The callbacks replace it with a new list and never append to the old one.
	/// </summary>
	private static List<CSticker> results;
	private static bool operationDone;

    // Texturas por defecto
    public Texture2D testImage;
	public GameObject[] stickerGos;
    /// <summary>
    /// Ids of stickers pasted successfully, appended by CallbackPegarFigurita. Being static, the
    /// list survives scene reloads, and nothing in this class clears it.
    /// </summary>
    public static List<int> IdsRecienPegados = new List<int>();
    /// <summary>
    /// Size of the holder pool, taken from stickerGos.Length in Start. It is also the step by which
    /// holder IDs shift when a row wraps, and the ring size for every stickerGosIndex round-robin.
    /// </summary>
    public int holderCount;
    /// <summary>
    /// Rebuilt in ClearStickerInfo from the distinct parents of stickerGos, in the order each
    /// parent is first met. AdjustScrollRect and SetSpecialHolders index rows through it.
    /// </summary>
    public List<RectTransform> stickerRowList;
    public RectTransform center;
    public ScrollRect scrollrect;
    public Text stickersPegadosText, stickersFaltantesText, stickersRepetidosText, stickersPersonajesText, stickersEpisodiosText, stickersJamNRollerText;
    public RectTransform stickersBar;
    public Sprite likeImg, noLikeImg;

	public GameObject specialStickerX6, specialStickerX4, specialStickerX3, specialStickerX2;

	private bool friendStageDesafio;

	public GameObject starsExplosionPrefab;


	public Text CategoryTitleText;
	private string currentCategory;

	public AudioClip audioPegar;

	private int friendID;

	public GameObject filterMenu; 	// Menu de filtro deslizante
	public GameObject albumInfoMenu; 	// Album info slider
	public GameObject albumInfoGO; 	// Album info

	private bool showAlbumInfo;

	private int missingNumber = 0; // loop var
              // control del scroll infinito

	private bool slideAllTheWayToTheTop;
	private bool slideDone;


	private bool showFilters;
    public GameObject filterContainer;
	public RectTransform rowContainer;

	public GameObject topRow;
	public GameObject BottomRow;

	public GameObject topLimit;
	public GameObject BottomLimit;

	/// <summary>
	/// Set by BringToBottom when a recycled holder's ID reaches stickerCount, and cleared by any
	/// BringToTop. While it is set, ScrollUpdate clamps at bottomLimitVal and BringToBottom does
	/// nothing, so the list cannot scroll past its end.
	/// </summary>
	private bool applyBottomDragLimit;

	public bool allowLoop = false;

	/// <summary>Limit for our scrolling movement efect</summary>
	public float bottomLimitVal = 0;
    /// <summary>
    /// Baseline that AllowMoreBottomLimitVal adds to or restores. Fill, FillAllHolders and
    /// CallbackCargaInicialDePrueba set it each time they recompute bottomLimitVal.
    /// </summary>
    private float originalBottomLimitVal = 0;

	/// <summary>
	/// Special-holder counterpart of applyBottomDragLimit. BringToBottom2 sets it when a moved row
	/// receives no sticker, and BringToTop2 clears it.
	/// </summary>
	private bool lastHolderReached;
	/// <summary>
	/// Height of the active holder in the last row that BringToBottom2 filled. BringToTop2 uses it
	/// for spacing when the row it moves gets no sticker.
	/// </summary>
	private float lastRectHeight;

	public ScrollRect scrollR;

	private string categoryToLoad;
	private string lastCategoryRequested;

	/// <summary>
	/// When true, LoadCategory skips the animated slide to the top and jumps straight to y = 0.
	/// </summary>
	public bool DIRECT_LOAD;

	public bool figuritasParaPedirDesafio; //Hack variable!
	public string desafioID;
	public string desafianteID;
	public string figuritaID;

	/// <summary>
	/// Number of stickers with data: the count from the last list response, or the count of normal
	/// stickers after FillAllHolders. In BringToBottom only holders whose ID is below it receive a
	/// sticker.
	/// </summary>
	private int stickerCount;
	/// <summary>
	/// Counts list requests sent by LoadCategory that have not been answered yet.
	/// CallbackCargaInicialDePrueba decrements it and processes only the response that brings it
	/// down to 0 or lower. Fill and CargarStickersObjects pause or stop while it is positive.
	/// Requests sent directly by CargaInicialParaAmigos and the Fetch helpers do not increment it,
	/// yet their shared callback still decrements it.
	/// </summary>
	private int serverResponsePending;

	public int finaFigusCount;

	private List<Figuritas> _figus;
	private List<Figuritas> finalFigus;
	List<Sticker> stickersBuffer = new List<Sticker>();
	/// <summary>
	/// Holds sticker numbers, not ids, from the faltantes response. CheckIfStickerIsMissing answers
	/// from it.
	/// </summary>
	List<int> idsStickersFaltantes = new List<int>();
	/// <summary>
	/// Vertical gap between rows in anchored units. It appears in every row-placement and
	/// scroll-limit formula below.
	/// </summary>
	public float offset = 40f;
	private float  stickerHeight;

    private int specialHolderTypes;
    public bool supportSpecialHolder;
    private bool specialHoldersInstantiated;
    private float totalSpecialStickersHeight;
    private bool holdersArranged;
    public bool dontHaveFiguritas;

	/// <summary>
	/// Paste context written by StickTheSticker and read by CallbackPegarFigurita and
	/// CallbackFetchStickerData. Because these fields are static, a second paste started before the
	/// first response arrives overwrites the holder that the first response updates.
	/// </summary>
	private static int pastedStickerHolderID, subHolderID;
	private static GameObject pastedStickerHolderGO;
	private static StickerData draggableStickerStickerData;
	private static StickerParaPegarManager sppm;

	/// <summary>
	/// Maps a figuritaEspecial group number to that group's stickers in arrival order. Fill builds
	/// it. SetSpecialHolders then moves groups whose size is not 6, 4, 3 or 2 back into
	/// stickersData and drops their keys.
	/// </summary>
	private Dictionary<int, List<StickerData>> allFigusEspeciales = new Dictionary<int, List<StickerData>>();
	/// <summary>
	/// ReArrangeHolders places BottomLimit this far below the last row, in world units.
	/// </summary>
	private Vector3 limitOffset = new Vector3(0, 20, 0);

	private void Awake()
	{

	}

	// Use this for initialization
	public void Start()
	{
        // Reset so the first GetFiguritasByCategory call is never dropped as a repeat of the
        // previous category.
        lastCategoryRequested = string.Empty;

		// Each count request has its own callback that writes data.Count into one Text. Scene
		// names are compared literally, so renaming a scene disables its branch.
		if (SceneManager.GetActiveScene().name == "My Stickers")
		{
			CheckForStickerCategoryCountPegadas(true);
			CheckForStickerCategoryCountFaltantes(true);
			CheckForStickerCategoryCountRepetidas(true);
		}
		if (SceneManager.GetActiveScene().name == "Album")
		{
			CheckForStickerCategoryCountFaltantes(true);
			CheckForStickerCategoryCountPersonajes(true);
			CheckForStickerCategoryCountEpisodios(true);
			CheckForStickerCategoryCountJamNRoller(true);
		}

		// Falls back to tag lookup when no holders were assigned in the inspector.
		// ClearStickerInfo numbers the holders 0 to n-1 in this array's order, and that order
		// decides which holder shows which sticker.
		if (stickerGos.Length < 1)
		{
			stickerGos = GameObject.FindGameObjectsWithTag("Sticker");
		}
        // Must be set before ClearStickerInfo, whose reactivation loop runs from stickerCount up
        // to holderCount.
        holderCount = stickerGos.Length;
        ClearStickerInfo();
		// Load scene and inital data
		if (SceneManager.GetActiveScene().name == "My Stickers")
		{
			CargaInicialDePrueba();
		}

		if (SceneManager.GetActiveScene().name == "Desafios")
		{
			CargaInicialParaDesafiar();
		}

        if (SceneManager.GetActiveScene().name == "Intercambios")
		{
			CargaInicialParaIntercambiar();
		}

		if (SceneManager.GetActiveScene().name == "MyFriends")
		{
			CargaInicialParaAmigos();
		}
	}

	/// <summary>
	/// Read only by CargaInicialParaAmigos, which runs from Start in the MyFriends scene. It must
	/// therefore be called before Start, or the default friend id 0 and the exchange branch are
	/// used.
	/// </summary>
	public void SetChallenge(int idValue, bool value)
	{
		friendID = idValue;
		friendStageDesafio = value; 
	}

	public float GetStickerContainerYPos()
	{
        
		return rowContainer.anchoredPosition.y;
	}

	/// <summary>Handles sticker View</summary>
	public void ViewSticker(GameObject sticker)
	{
        // if the sticker is not visible diabled
        if (!sticker.GetComponent<StickerHolder>().visible)
			return;

        // Send sticker number and image
        GameObject.Find("StickerView").GetComponent<StickerViewManager>().SetStickerAndVisualize(sticker);

		// Once the viewer has the sticker, the filter menu closes and the holder bar shrinks to
		// scale zero. HideStickerHolders(false) restores it.
		ShowFilterMenu(false);
        HideStickerHolders(true);
	}

	/// <summary>Show or Hide StickerHolders View</summary>
    public void HideStickerHolders(bool hide)
    {
        // Hides by scaling to zero instead of deactivating, so the holders keep running while
        // invisible.
        if (stickersBar) stickersBar.localScale = hide ? Vector3.zero : Vector3.one;
    }

    public void SetCurrentCategory(string cat)
    {
        currentCategory = cat;
    }

    public void SetHeaderTitle(string text = "")
    {
        // An empty argument falls back to the current category name. The argument must not be
        // null, because Length is read before any check.
        if (text.Length < 1) text = currentCategory;

        if (CategoryTitleText) CategoryTitleText.text = text;
    }

    public void ShowFilterMenu(bool show)
    {
        if (filterMenu) filterMenu.SetActive(show);

        // The album info slider is shown and hidden together with the filter menu, by scale
        // instead of activation.
        if (albumInfoMenu) albumInfoMenu.transform.localScale = show ? Vector3.one : Vector3.zero;
    }

    public void ShowAlbumInfo(bool b)
    {
        if (albumInfoGO) albumInfoGO.transform.localScale = b ? Vector3.one : Vector3.zero;
    }

    public void AlbumMenuClick()
    {
        showAlbumInfo = !showAlbumInfo;

        ShowAlbumInfo(showAlbumInfo);
    }

	/// <summary>Check how many stickers for category so far</summary>
	private void CheckForStickerCategoryCountPegadas(bool reset)
	{
		// Each category-count request below pairs a fetch_figuritas URL with a callback that only
		// shows the length of the returned JSON array.
		Request.DoOnServer("api/v1/figuritas/fetch_figuritas/pegadas", reset, CallbackCategoryCountPegadas);
	}

	private void CheckForStickerCategoryCountFaltantes(bool reset)
	{
		Request.DoOnServer("api/v1/figuritas/fetch_figuritas/faltantes", reset, CallbackCategoryCountFaltantes);
	}

	private void CheckForStickerCategoryCountRepetidas(bool reset)
	{
		Request.DoOnServer("api/v1/figuritas/fetch_figuritas/repetidas", reset, CallbackCategoryCountRepetidas);
	}

	private void CheckForStickerCategoryCountFaltantesDesafiables(bool reset)
	{
		// This count is routed to CallbackCategoryCountRepetidas, so its result lands in
		// stickersRepetidosText.
		Request.DoOnServer("api/v1/figuritas/fetch_figuritas/faltantesDesafiables", reset, CallbackCategoryCountRepetidas);
	}

	private void CheckForStickerCategoryCountPersonajes(bool reset)
	{
		Request.DoOnServer("api/v1/figuritas/fetch_figuritas/personajes", reset, CallbackCategoryCountPersonajes);
	}

	private void CheckForStickerCategoryCountEpisodios(bool reset)
	{
		Request.DoOnServer("api/v1/figuritas/fetch_figuritas/episodios", reset, CallbackCategoryCountEpisodios);
	}

	private void CheckForStickerCategoryCountJamNRoller(bool reset)
	{
		Request.DoOnServer("api/v1/figuritas/fetch_figuritas/jamnroller", reset, CallbackCategoryCountJamNRoller);
	}

	private void CallbackCategoryCountPegadas(WWW www)
	{
		// Every count callback follows the same pattern: on a transport error it only logs, and
		// the counter Text keeps its previous value.
		if (string.IsNullOrEmpty(www.error))
		{
			var data = JSON.Parse(www.text);
			if (stickersPegadosText)
				stickersPegadosText.text = data.Count.ToString();
		}
		else
		{
			Debug.LogError(www.error);
		}
	}

	private void CallbackCategoryCountFaltantes(WWW www)
	{
		// Cleared before the error check, so after a failed request CheckIfStickerIsMissing
		// returns false for every number.
		idsStickersFaltantes.Clear();
		if (string.IsNullOrEmpty(www.error))
		{
			var data = JSON.Parse(www.text);
			if (stickersFaltantesText)
				stickersFaltantesText.text = data.Count.ToString();
			for (int i = 0; i < data.Count; i++)
			{
				// Duplicate numbers in the response are stored only once. For example, the
				// responses 5, 9, 5 leave the list as 5, 9.
				missingNumber = data[i]["number"].AsInt;
				if (!idsStickersFaltantes.Contains(missingNumber)) idsStickersFaltantes.Add(missingNumber);
			}
		}
		else
		{
			Debug.LogError(www.error);
		}
	}

	public bool CheckIfStickerIsMissing(int pStickerNumber)
	{
		return idsStickersFaltantes.Contains (pStickerNumber);
	}

	private void CallbackCategoryCountRepetidas(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			var data = JSON.Parse(www.text);
			stickersRepetidosText.text = data.Count.ToString();
		}
		else
		{
			Debug.LogError(www.error);
		}
	}

	private void CallbackCategoryCountPersonajes(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			var data = JSON.Parse(www.text);
			stickersPersonajesText.text = data.Count.ToString();
		}
		else
		{
			Debug.LogError(www.error);
		}
	}

	private void CallbackCategoryCountEpisodios(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			var data = JSON.Parse(www.text);
			stickersEpisodiosText.text = data.Count.ToString();
		}
		else
		{
			Debug.LogError(www.error);
		}
	}

	private void CallbackCategoryCountJamNRoller(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			var data = JSON.Parse(www.text);
			stickersJamNRollerText.text = data.Count.ToString();
		}
		else
		{
			Debug.LogError(www.error);
		}
	}

	private void Update()
	{
		// Recycling and clamping run before the slide step, so in each frame they act on the
		// position from before this frame's lerp.
		CheckRowPos ();

		if (slideAllTheWayToTheTop)
		{
			// Moves a fixed fraction of the remaining distance each frame. At 60 fps the factor is
			// about 0.133, so starting from y = 600 the container falls below 10 after about 29
			// frames, roughly half a second.
			rowContainer.anchoredPosition = Vector2.Lerp(rowContainer.anchoredPosition, new Vector2(rowContainer.anchoredPosition.x, 0), Time.deltaTime * 8);
			// Lerp only approaches 0 and never reaches it, so the slide ends below 10.
			// LoadCategory then snaps the container to exactly 0.
			if (rowContainer.anchoredPosition.y < 10)
			{
				slideAllTheWayToTheTop = false;
				slideDone = true;
			}
		}
	}

	/// <summary>
	/// The offset is always added to the original value, so calls do not stack. For example, with
	/// an original of 900, calling with 200 twice still gives 1100, and calling with false gives
	/// 900 again.
	/// </summary>
	public void AllowMoreBottomLimitVal(bool b, float offsetVal = 0)
	{
		if (b)
			bottomLimitVal = originalBottomLimitVal + offsetVal;
		else
			bottomLimitVal = originalBottomLimitVal;
	}

	private void ClearStickerInfo()
	{
		// Rebuilt on every call. Rows join the list in the order their first holder appears in
		// stickerGos.
		stickerRowList = new List<RectTransform>();
		int k = 0;

		// Reactivates the holders that AdjustScrollRect deactivated for the previous, shorter
		// list. It uses the old stickerCount, so it must run before a new response overwrites that
		// field.
		for (int i = stickerCount; i < holderCount; i++)
        {
            stickerGos[i].SetActive(true);
        }

		foreach (var sticker in stickerGos)
		{
			// Each pooled holder is emptied: its texts are blanked, its texture is removed, the
			// downloading icon is shown and its button is disabled.
			sticker.GetComponent<StickerHolder>().ResetStickerHolder();
			sticker.transform.Find("StickerNumber").GetComponent<Text>().text = string.Empty;
			sticker.transform.Find("ComentsAmmount").GetComponent<Text>().text = string.Empty;
			sticker.transform.Find("LikesAmmount").GetComponent<Text>().text = string.Empty;
			sticker.transform.Find("StickerImage").GetComponent<RawImage>().texture = null;
            sticker.transform.Find("StickerImage").GetComponent<RawImage>().color = Color.white;
			sticker.transform.Find("DownloadingIcon").gameObject.SetActive(true);
			// Holders get IDs 0 to n-1 in array order. Later loads use these IDs as keys for their
			// data and shift them when rows wrap.
			sticker.GetComponent<StickerHolder> ().holderID = k;
			sticker.GetComponent<Button>().enabled = false;
			k++;

			if(!stickerRowList.Contains(sticker.transform.parent.GetComponent<RectTransform>()))
				stickerRowList.Add(sticker.transform.parent.GetComponent<RectTransform>());
		}

		// remove all special holders in case all en scene

		if (supportSpecialHolder) {
			// Special holders from an earlier album fill are found by their flag in each row. They
			// are reset, given their row's index, hidden, and their sub holders are reset before
			// the holder is destroyed.
			foreach (Transform rowTR in rowContainer) {
				foreach (Transform holderTR in rowTR) {
					StickerHolder sH = holderTR.GetComponent<StickerHolder>();

					if (sH.specialHolder) {
						sH.ResetStickerHolder ();
						sH.holderID = rowTR.GetSiblingIndex ();
						sH.ShowHolder (false, true);

						for (int i = 0; i < holderTR.childCount; i++) {
							holderTR.GetChild (i).GetComponent<StickerHolder> ().ResetStickerHolder ();
						}
						// Unity destroys at the end of the frame, so the loop over this row's
						// children is not disturbed within this call.
						Destroy (holderTR.gameObject);
					}
				}
			}
		}

	}

    public void FilterMenuClick()
    {
        showFilters = !showFilters;

        filterContainer.SetActive(showFilters);
    }

    public void SetStickerLikeStatus(GameObject holderGO, bool like)
    {
		holderGO.transform.Find("LikesImage").GetComponent<Image>().overrideSprite = like ? likeImg : noLikeImg;
    }


    private void CloseFilterMenu()
    {
        FilterMenuClick();
    }

	private void CheckRowPos()
	{
		// Re-read every frame because BringToBottom and BringToTop reorder the rows, so the first
		// and last children change.
		topRow = rowContainer.transform.GetChild(0).gameObject;
		BottomRow = rowContainer.transform.GetChild(rowContainer.childCount - 1).gameObject;

        // In special mode recycling waits until ReArrangeHolders sets holdersArranged, so rows are
        // not moved while FillAllHolders is still laying them out.
        if(supportSpecialHolder)
        {
            if (holdersArranged)
               ScrollUpdateSpecial();
        }
        else
            ScrollUpdate();
	}

	public void ScrollUpdate()
    {
		// Limitadores
        if (rowContainer.anchoredPosition.y < 0)
        {
			// The top clamp always applies. The bottom clamp applies only after BringToBottom has
			// found the end of the list, whereas the special path below always clamps at
			// bottomLimitVal.
			rowContainer.anchoredPosition = new Vector2(rowContainer.anchoredPosition.x, 0);
		}
        else if (rowContainer.anchoredPosition.y > bottomLimitVal && applyBottomDragLimit)
        {
			rowContainer.anchoredPosition = new Vector2(rowContainer.anchoredPosition.x, bottomLimitVal);
		}

		// When every sticker fits in the pool, the rows never wrap and only the clamps apply.
		if (!allowLoop)
			return;

        //--Tenemos dos filas visibles: bottomPos y topPost
		if (topRow.transform.position.y > topLimit.transform.position.y)
        {
			// At most one row moves per frame, so a fast fling moves rows one frame at a time.
			BringToBottom(topRow.GetComponent<RectTransform>());
		}
        else
        if (BottomRow.transform.position.y < BottomLimit.transform.position.y)
        {
			BringToTop(BottomRow.GetComponent<RectTransform>());
		}
	}

    public void ScrollUpdateSpecial()
    {
        // Limitadores
        if (rowContainer.anchoredPosition.y < 0)
        {
            rowContainer.anchoredPosition = new Vector2(rowContainer.anchoredPosition.x, 0);
        }
        else if (rowContainer.anchoredPosition.y > bottomLimitVal)
        {
            rowContainer.anchoredPosition = new Vector2(rowContainer.anchoredPosition.x, bottomLimitVal);
        }

        if (!allowLoop)
            return;

        //--Tenemos dos filas visibles: bottomPos y topPost
        if (topRow.transform.position.y > topLimit.transform.position.y)
        {
            BringToBottom2(topRow.GetComponent<RectTransform>());
        }
        else
        if (BottomRow.transform.position.y < BottomLimit.transform.position.y)
        {
            BringToTop2(BottomRow.GetComponent<RectTransform>());
        }
    }

	/// <summary>
	/// Loop scrolling algorithm
	/// </summary>
	private void BringToBottom(RectTransform rect)
	{
        // Once the end of the list has been met, no more rows are moved down until an upward wrap
        // clears the flag.
        if (applyBottomDragLimit)
            return;

        //--Recarga la fila
		rect.transform.GetChild(0).GetComponent<StickerHolder>().ModifyHolderID(holderCount);
		rect.transform.GetChild(1).GetComponent<StickerHolder>().ModifyHolderID(holderCount);

		// The row goes one holder height plus offset below the current last row. For example, with
		// the last row at y = -900, a height of 300 and an offset of 40, it lands at -1240.
		rect.anchoredPosition = rowContainer.transform.GetChild(rowContainer.childCount-1).GetComponent<RectTransform>().anchoredPosition 
            - new Vector2(0, rect.transform.GetChild(0).GetComponent<RectTransform>().rect.height + offset);

		// Becoming the last sibling makes this row the BottomRow on the next frame.
		rect.transform.SetSiblingIndex(rowContainer.transform.childCount - 1);

		// Only children 0 and 1 are handled, which assumes exactly two holders per row in this
		// mode.
		Transform[] holderTRArr = new Transform[]{ rect.transform.GetChild(0), rect.transform.GetChild(1) };
		int newHolderID;
		foreach(Transform fTr in holderTRArr)
        {
            newHolderID = fTr.GetComponent<StickerHolder>().holderID;

            // Only IDs below stickerCount have data. For example, with 30 stickers a holder whose
            // new ID is 30 or 31 is hidden, and the bottom clamp switches on.
            if (fTr.GetComponent<StickerHolder>().holderID < stickerCount)
            {
				new Sticker(fTr.GetComponent<StickerHolder>().GetNewHolderStickerData(), fTr.gameObject);
                fTr.GetComponent<StickerHolder>().ShowHolder(true, false);
			}
            else
            {
				fTr.GetComponent<StickerHolder>().ShowHolder(false, false);

                applyBottomDragLimit = true;
                print("No More Stickers...");
            }
		}
	}

	/// <summary>
	/// Loop scrolling algorithm
	/// </summary>
	private void BringToTop(RectTransform rect)
	{
        // Any upward wrap lifts the end-of-list state, so BringToBottom can act again.
        applyBottomDragLimit = false;

        // Mirrors BringToBottom: the row goes one holder height plus offset above the current
        // first row.
        rect.anchoredPosition = rowContainer.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition 
            + new Vector2(0, rect.transform.GetChild(0).GetComponent<RectTransform>().rect.height + offset);

		rect.transform.SetSiblingIndex(0);

		StickerData sticker;
		
		StickerHolder holder = rect.transform.GetChild(0).GetComponent<StickerHolder>();
        holder.ModifyHolderID(-holderCount);

        // No Sticker objects are built while the slide to the top runs, but the holders are still
        // shown. There is no ID range test on this path.
        if (!slideAllTheWayToTheTop)
		{
			sticker = holder.GetNewHolderStickerData();
            new Sticker(sticker, rect.transform.GetChild(0).gameObject);
		}

		holder.ShowHolder (true, false);

		//------------------------------------

        holder = rect.transform.GetChild(1).GetComponent<StickerHolder>();
		holder.ModifyHolderID(-holderCount);

        if (!slideAllTheWayToTheTop)
		{
			sticker = holder.GetNewHolderStickerData();
			new Sticker(sticker, rect.transform.GetChild(1).gameObject);
		}
        holder.ShowHolder (true, false);
	}


	/// <summary>
	/// Special-holder version of BringToBottom. Each row has two normal holders plus special
	/// holders, and either end flag stops it.
	/// </summary>
	private void BringToBottom2(RectTransform rect) // special holder logic
    {
        if (applyBottomDragLimit)
            return;

        if (lastHolderReached)
            return;

        StickerHolder holderReference = null;

        // recalculate ID's

        foreach(Transform holderTR in rect)
        {
            holderReference = holderTR.GetComponent<StickerHolder>();

            // hide holder

            holderReference.ShowHolder(false, false);

            // Special holders were numbered by row, so they shift by the number of rows. Normal
            // holders shift by the pool size.
            if (holderReference.specialHolder)
                holderReference.ModifyHolderID(rowContainer.childCount);
            else
                holderReference.ModifyHolderID(holderCount); 
        }

        Sticker sticker = null;

        int newHolderID;

        // Try get stickers

        foreach (Transform fTr in rect)
        {
            holderReference = fTr.GetComponent<StickerHolder>();

            newHolderID = holderReference.holderID;

            if (holderReference.specialHolder)
            {
                int subHolderIndex = 0;

                // A null array means no special group is registered for this holder's new ID.
                StickerData[] subSticker = holderReference.GetSubHoldersStickerData();

                if (subSticker != null)
                {
                    holderReference.ShowHolder(true, false);

                    foreach (Transform sH in fTr)
                    {
                        sticker = new Sticker(subSticker[subHolderIndex], sH.gameObject, specialHolder:true);

                        subHolderIndex++;
                    }

                    break; // all subHolders are inside this holder no need to keep looping
                }
            }
            else
            {
                StickerData stickerData = holderReference.GetNewHolderStickerData();

                if (stickerData != null)
                {
                    // While the slide runs, no Sticker is built here. Unless a special group fills
                    // the row, sticker stays null and the row takes the end branch below, which
                    // sets lastHolderReached.
                    if(!slideAllTheWayToTheTop)
                        sticker = new Sticker(stickerData, fTr.gameObject);

                    holderReference.ShowHolder(true, false);
                }
           }
        }

		// The current last row, taken before this row becomes the last sibling.
		RectTransform upperRT = rowContainer.GetChild(rowContainer.childCount - 1).GetComponent<RectTransform>();

        // When no sticker was built, the row is spaced by the full height of the previous row and
        // marked as the end, so no further row moves down until BringToTop2 runs.
        if(sticker==null)
		{
			rect.anchoredPosition = rowContainer.transform.GetChild(rowContainer.childCount - 1).GetComponent<RectTransform>().anchoredPosition
				- new Vector2(0, upperRT.rect.height + offset);

			rect.transform.SetSiblingIndex(rowContainer.transform.childCount - 1);
			lastHolderReached = true;
			print("No More Stickers...");
		}
		else
		{
			// Spacing is centre to centre: half the previous row's rect height, plus half this
			// row's active holder height, plus offset. For example, 300/2 + 800/2 + 40 = 590 units
			// below the previous row.
			float rectHeight = upperRT.rect.height/2+GetActiveHolderTransform(rect).rect.height/2 + offset;
			rect.anchoredPosition = upperRT.GetComponent<RectTransform>().anchoredPosition
									- new Vector2(0, rectHeight);
			
			// Saved so BringToTop2 can space a row correctly even when that row ends up without a
			// sticker.
			lastRectHeight = GetActiveHolderTransform (rect).rect.height;

			rect.transform.SetSiblingIndex(rowContainer.transform.childCount - 1);

		}
    }

    private void BringToTop2(RectTransform rect) // special holder logic
    {
        // Moving a row upward always leaves both end states.
        applyBottomDragLimit = false;
        lastHolderReached = false;


        StickerHolder holderReference = null;

        // recalculate ID's

        foreach (Transform holderTR in rect)
        {
            holderReference = holderTR.GetComponent<StickerHolder>();

            // hide holder

            holderReference.ShowHolder(false, false);

            if (holderReference.specialHolder)
                holderReference.ModifyHolderID(-rowContainer.childCount);
            else
                holderReference.ModifyHolderID(-holderCount);
        }

        Sticker sticker = null;
        StickerData[] subSticker = null;
        StickerData stickerData = null;

        // Try get stickers

        foreach (Transform fTr in rect)
        {
            holderReference = fTr.GetComponent<StickerHolder>();

            if (holderReference.specialHolder)
            {
                int subHolderIndex = 0;

                subSticker = holderReference.GetSubHoldersStickerData();

                if (subSticker != null)
                {
                    holderReference.ShowHolder(true, false);

                    foreach (Transform sH in fTr)
                    {
                        sticker = new Sticker(subSticker[subHolderIndex], sH.gameObject, specialHolder:true);

                        subHolderIndex++;
                    }

                    break;
                }
            }
            else
            {
                stickerData = holderReference.GetNewHolderStickerData();

                if (stickerData != null)
                {
                    if (!slideAllTheWayToTheTop)
                        sticker = new Sticker(stickerData, fTr.gameObject);

                    holderReference.ShowHolder(true, false);
                }
            }
        }

        // The current first row, which this row will be placed above.
        RectTransform upperRT = rowContainer.GetChild(0).GetComponent<RectTransform>();

        if (sticker != null)
        {
            // Same centre-to-centre spacing as BringToBottom2, measured upward from the first row.
            float rectHeight = upperRT.rect.height/2+GetActiveHolderTransform(rect).rect.height/2 + offset;

            rect.anchoredPosition = upperRT.GetComponent<RectTransform>().anchoredPosition
                                    + new Vector2(0, rectHeight);

            rect.transform.SetSiblingIndex(0);
        }
        else
        {
            // With no sticker, this row's own height is unknown, so the height saved by the last
            // BringToBottom2 call is used instead.
            float rectHeight = upperRT.rect.height/2 +lastRectHeight/2 + offset;
            rect.anchoredPosition = upperRT.anchoredPosition
                                    + new Vector2(0, rectHeight);

            rect.transform.SetSiblingIndex(0);
        }
    }

    /// <summary>
    /// Same as the My Stickers start. If "todas" was the last category requested,
    /// GetFiguritasByCategory drops the call, so ReloadStickers is the way to force a refresh.
    /// </summary>
    public void InitialLoad()
	{
		CargaInicialDePrueba();
	}

	/// <summary>
	/// Only merges the results into stickersData. Holders and counts are not touched, and the URL
	/// ends with the enum member's name, for example TODAS.
	/// </summary>
	public void loadStickersByFilter(StickerSearchFilter filter, bool reset)
	{
		FetchFiguritas(filter, reset);
	}

	public Sticker GetNextSticker()
	{
		// Successive calls walk stickersBuffer from index 0. The index is static and nothing here
		// resets it.
		lastStickerRequested++;
		return stickersBuffer[lastStickerRequested];
	}

	//Coroutines ============================================================
	public static IEnumerator GetMyStickersBySeccion(int seccionId, Action<List<CSticker>> callback)
	{
		// All four coroutines follow the same pattern: clear the flag, send the request, poll
		// every frame with WaitUntil, then hand over the shared static result. They must be
		// started with StartCoroutine on some MonoBehaviour.
		isResultReady = false;
		MisFiguritasBySeccion(seccionId, false);
		yield return new WaitUntil(() => isResultReady);
		callback(results);
	}

	public static IEnumerator GetUserStickersToChallenge(int userId, Action<List<CSticker>> callback)
	{
		isResultReady = false;
		FiguritasParaDesafiar(userId);
		yield return new WaitUntil(() => isResultReady);
		callback(results);
	}

	public static IEnumerator OpenPackage(Action<bool> callback)
	{
		isResultReady = false;
		AbrirPaquete();
		yield return new WaitUntil(() => isResultReady);
		// Reports only success. The stickers that the callback collects into results are not
		// passed on.
		callback(operationDone);
	}

	public static IEnumerator InviteFriend(string email, Action<bool> callback)
	{
		isResultReady = false;
		Invitar(email);
		yield return new WaitUntil(() => isResultReady);
		callback(operationDone);
		// On success CallbackInvitar has already run the achievements check, so that check runs
		// twice.
		ProgressDataManager.CheckForAchievementsUpdate();
	}

	//FIN Coroutines ============================================================

	public void GetFiguritasByCategory(string category)
	{
        // Stored before the repeat check, so a later ReloadStickers loads the most recently asked
        // category even when this call is dropped.
        categoryToLoad = category;

        if (showFilters)
            CloseFilterMenu();

        // Asking again for the category already loaded does nothing.
        if (category == lastCategoryRequested)
            return;

        // Stopping by name cancels a LoadCategory still waiting for its slide, so only the newest
        // request goes on.
        StopCoroutine("LoadCategory");
		StartCoroutine("LoadCategory");
	}

	private IEnumerator LoadCategory()
	{
		// Update ends the slide by setting slideDone once the container is near the top.
		if (!DIRECT_LOAD)
		{
			slideDone = false;
			slideAllTheWayToTheTop = true;
			yield return new WaitUntil(() => slideDone);
		}
		// Snaps to exactly 0, because the slide stops just short of it.
		rowContainer.anchoredPosition = new Vector2(rowContainer.anchoredPosition.x, 0);

		// Cancels any pending CargarStickersObjects call before the data and holders it would read
		// are cleared.
		CancelInvoke("CargarStickersObjects");
		stickersData.Clear();
		ClearStickerInfo ();
		string url = "api/v1/figuritas/fetch_figuritas/" + categoryToLoad;
		// Desafios and Intercambios send true as the second Request argument; other scenes send
		// false.
		if (SceneManager.GetActiveScene().name == "Desafios" || SceneManager.GetActiveScene().name == "Intercambios")
		{
			Request.DoOnServer(url, true, CallbackCargaInicialDePrueba);
		}
		else
		{
			Request.DoOnServer(url, false, CallbackCargaInicialDePrueba);
		}
		// Counted after sending. The callback reaches it only on a later frame, so the order is
		// safe.
		serverResponsePending++;
		lastCategoryRequested = categoryToLoad;

		// Title that CallbackCargaInicialDePrueba shows. Categories outside the four listed get
		// the generic title.
		currentCategory = categoryToLoad == "pegadas" ? "Stickers Pegados" :
						  categoryToLoad == "faltantes" ? "Stickers Faltantes" :
						  categoryToLoad == "repetidas" ? "Stickers Repetidos" : 
						  categoryToLoad == "todas" ? "Mis Stickers" : "Stickers";
		yield return true;
	}

	public void ReloadStickers()
	{
		StopCoroutine("LoadCategory");
		StartCoroutine("LoadCategory");
	}

	private void CargaInicialDePrueba()
	{
		GetFiguritasByCategory("todas");
	}

	private void CargaInicialParaDesafiar()
	{
		// The same flag picks the single-sticker request in both the Desafios and the Intercambios
		// start paths.
		if (figuritasParaPedirDesafio)
		{
			FetchFiguritaFromDesafiado(desafioID, desafianteID, figuritaID);
		}
		else
		{
			GetFiguritasByCategory("faltantesDesafiables");	
		}
	}

	private void FetchFiguritaFromDesafiado(string desafioID, string desafiado, string figurita)
	{
		// Like the other direct requests in this group, it does not increment
		// serverResponsePending, although it shares the callback that decrements it.
		Request.DoOnServer("api/v1/desafios/fetchFiguritasFromDesafiante/"
						   +desafioID + "?_format=json&desafiado=" + desafiado+"&figurita="+figurita, true, CallbackCargaInicialDePrueba);

	}

    private void CargaInicialParaIntercambiar()
    {
		if (figuritasParaPedirDesafio)
		{
			FetchFiguritaFromIntercambio(desafianteID);
		}
		else
		{
			GetFiguritasByCategory("faltantesIntercambiables");	
		}
    }

	private void CargaInicialParaAmigos()
	{
		if (friendStageDesafio) 
		{
			Request.DoOnServer ("api/v1/figuritas/figuritas_para_desafiar/" + friendID, true, CallbackCargaInicialDePrueba);
		}
		else 
		{
			Request.DoOnServer ("api/v1/intercambios/figuritas_usuario_faltantes/" + friendID, true, CallbackCargaInicialDePrueba);
		}
	}

	private void FetchFiguritaFromIntercambio(string id)
	{
		Request.DoOnServer ("api/v1/intercambios/figuritas_usuario_faltantes/" + id, true, CallbackCargaInicialDePrueba);
	}

	/// <summary>
	/// Removes duplicates by image string and keeps the first entry for each image. For example,
	/// three entries where two share an image give finaFigusCount = 2.
	/// </summary>
	public void CallbackAlbumDataFill(List<Figuritas> figus)
	{
		_figus = figus;

		finalFigus = new List<Figuritas>();

		var uniqueList = new Dictionary<string, Figuritas>();

		for(int i = 0; i < _figus.Count;i++)
		{
			if (!uniqueList.ContainsKey(_figus[i].image))
				uniqueList.Add(_figus[i].image, _figus[i]);
		}

		foreach(KeyValuePair<string, Figuritas> pair in uniqueList)
		{
			finalFigus.Add(pair.Value);
		}

        finaFigusCount = finalFigus.Count;

        // Fill waits for the album background before it uses finalFigus.
        StartCoroutine("Fill");
	}

	private IEnumerator Fill()
	{
		// Blocks until AlbumUI reports that its background image has loaded.
		yield return new WaitUntil(() => AlbumUI.Instance.backgroundImgLoaded);
		lastStickerDataIdLoaded = 0;
		scrollrect.transform.parent.gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
		if (albumInfoMenu) albumInfoMenu.transform.localScale = Vector3.one;
		stickersData.Clear();
		ClearStickerInfo();

        stickerCount = finalFigus.Count;
        // Looping scroll is needed only when there are more stickers than pooled holders;
        // otherwise the scroll rect clamps.
        allowLoop = stickerCount > holderCount ? true : false;
        scrollrect.movementType = allowLoop ? ScrollRect.MovementType.Unrestricted : ScrollRect.MovementType.Clamped;
        stickerHeight = stickerGos[0].GetComponent<RectTransform>().rect.height;
        // Two stickers per row, minus two rows already on screen, minus a margin. For example, a
        // height of 300, an offset of 40 and 15 stickers give 340*8 - 680 - 80 = 1960. With 3
        // stickers the result is -80; this value is not clamped here.
        bottomLimitVal = (stickerHeight+offset)*Mathf.CeilToInt(stickerCount / 2f)-(stickerHeight + offset) * 2 - offset * 2;
        originalBottomLimitVal = bottomLimitVal;
        int i = 0;
        int stickerGosIndex = 0;
        holdersArranged = false;

		List<Figuritas> figusEspecialesList = new List<Figuritas>();
		allFigusEspeciales.Clear();

        while (i < finalFigus.Count)
        {
            // yield return false waits a single frame while another list request is pending, then
            // the loop carries on.
            if (serverResponsePending > 0)
            {
                yield return false;
            }

            StickerData newSticker = new StickerData();
            //id del sticker
            newSticker.id = Int32.Parse(finalFigus[i].id);
            // Int32.Parse throws on empty or non-numeric fields. Only the two special fields are
            // guarded by a length check; otherwise they keep their StickerData defaults.
            newSticker.number = Int32.Parse(finalFigus[i].number);
            newSticker.imagen = finalFigus[i].image;
            newSticker.commentsAmount = Int32.Parse(finalFigus[i].comments);
            newSticker.likes = Int32.Parse(finalFigus[i].likes);
            newSticker.pegada = Convert.ToBoolean(finalFigus[i].pegada);
            newSticker.probability = Int32.Parse(finalFigus[i].probability);
            // Duplicates were removed by image, not by id, so two entries with the same id make
            // Add throw.
            if(finalFigus[i].figuritaEspecial.Length>0)
                newSticker.figuritaEspecial = Int32.Parse(finalFigus[i].figuritaEspecial);

            if (finalFigus[i].figuritaEspecialOrder.Length > 0)
                newSticker.figuritaEspecialOrder = Int32.Parse(finalFigus[i].figuritaEspecialOrder);

            stickersData.Add(newSticker.id, newSticker);

            // In special mode, grouped stickers leave stickersData and wait in allFigusEspeciales.
            // Only normal stickers raise lastStickerDataIdLoaded.
            if (supportSpecialHolder)
            {
                if (newSticker.figuritaEspecial > 0)
                {
                    stickersData.Remove(newSticker.id);

					int specialSticker = newSticker.figuritaEspecial;
                    int order = newSticker.figuritaEspecialOrder;

					if (!allFigusEspeciales.ContainsKey(specialSticker))
					{	
						allFigusEspeciales.Add(specialSticker,new List<StickerData>());
						allFigusEspeciales[specialSticker].Add(newSticker);
					}
				      else
				      {
						allFigusEspeciales[specialSticker].Add(newSticker);
				      }

                }
                else if (newSticker.id > lastStickerDataIdLoaded)
                {
                    lastStickerDataIdLoaded = newSticker.id;
                }
            }
            else
            {
                // The holder keeps the data under key i, and stickers are dealt round-robin. With
                // 14 holders, holder 0 receives i = 0, 14, 28 and so on.
                stickerGos[stickerGosIndex].GetComponent<StickerHolder>().SetHolderStickerData(i, newSticker);
                stickerGos[stickerGosIndex].GetComponent<StickerHolder>().SetAsSpecialHolder(i, false);
                Sticker sticker = new Sticker(stickerGos[stickerGosIndex].GetComponent<StickerHolder>().GetNewHolderStickerData(), stickerGos[stickerGosIndex]);

                stickerGosIndex = stickerGosIndex == holderCount - 1 ? 0 : stickerGosIndex + 1;

                if (newSticker.id > lastStickerDataIdLoaded)
                {
                    lastStickerDataIdLoaded = newSticker.id;
                }
            }

            i++;
        }

        // Special-holder layout happens only after every entry has been sorted into normal or
        // grouped.
        if (supportSpecialHolder)
        {
            FillAllHolders();
        }
    }

    private void FillAllHolders()
    {
        // Counts only normal stickers. SetSpecialHolders, called just below, may move odd-sized
        // groups back into stickersData, and the bottom limit is computed after that.
        stickerCount = stickersData.Count;

        InstantiateSpecialHolders();

        bottomLimitVal = (stickerHeight + offset) * Mathf.CeilToInt(stickersData.Count / 2f) - (stickerHeight + offset) * 2 - offset * 2;
        bottomLimitVal += totalSpecialStickersHeight;
        // Keeps the limit non-negative for short lists.
        bottomLimitVal = Mathf.Clamp(bottomLimitVal, 0, bottomLimitVal);

        originalBottomLimitVal = bottomLimitVal;

        int currentHolderIndex = -1;
        int tempHolderIndex = 0;
        int sideIndex = 0;
		int rowIndex = 0;
		int totalRows = 0;
        int ssIndex = 0;

        print("Normal Stickers: " + stickersData.Count);

        foreach(var sticker in stickersData)
        {
			// Retries the same sticker row after row. The loop ends only when it finds a row with
			// more than five holders without data at this index.
			for(; ; )
			{
				int holdersWithoutData = 0;

            // rowIndex counts normal slots across the whole list, two per logical row. With 14
            // holders and rowIndex 17: 17/14 = 1, so the row is (17 - 14)/2 = 1, and the logical
            // row totalRows is 8.
            tempHolderIndex = Mathf.FloorToInt(rowIndex / holderCount); 
            currentHolderIndex = Mathf.FloorToInt((rowIndex - holderCount * tempHolderIndex) / 2); 

            totalRows = Mathf.FloorToInt(rowIndex / 2); 

            // The physical row is chosen from the pool, which assumes the container has
            // holderCount/2 rows.
            Transform row = rowContainer.GetChild(currentHolderIndex); 

            for (int j = 0; j < row.childCount; j++)
            {
					// When a special holder has a group for this logical row, both normal holders
					// of the row are hidden.
					if ((row.GetChild(j).GetComponent<StickerHolder>().specialHolder &&
						row.GetChild(j).GetComponent<StickerHolder>().GetSubHoldersStickerDataByHolderID(totalRows) != null))
					{
						row.GetChild(0).GetComponent<StickerHolder>().ShowHolder(false, false);
						row.GetChild(1).GetComponent<StickerHolder>().ShowHolder(false, false);
					}

                // Check for sub holders
                if (row.GetChild(j).GetComponent<StickerHolder>().specialHolder && 
                    row.GetChild(j).GetComponent<StickerHolder>().GetSubHoldersStickerDataByHolderID(totalRows) == null)
                {
                        holdersWithoutData++;
                        continue;
                }
                else if(!row.GetChild(j).GetComponent<StickerHolder>().specialHolder && 
						row.GetChild(j).GetComponent<StickerHolder>().GetNewHolderStickerDataByID(rowIndex) == null) 
                {
                    holdersWithoutData++;
                    continue;
                }
            }

				// holdersWithoutData counts holders in the row that have no data at this index.
				// The assignment happens only when more than five are found, which the code treats
				// as "no special holder claims this row"; this depends on each row holding 2 normal
				// and 4 special holders.
				if (holdersWithoutData > 5)
				{
					currentHolderIndex = row.GetSiblingIndex();

					// The sticker is placed on the current side. That advances the slot and ends
					// the retry loop.
					row.GetChild(sideIndex).GetComponent<StickerHolder>().SetHolderStickerData(rowIndex, sticker.Value);

					Sticker s = new Sticker(row.GetChild(sideIndex).GetComponent<StickerHolder>().GetNewHolderStickerData(), row.GetChild(sideIndex).gameObject);
					row.GetChild(sideIndex).GetComponent<StickerHolder>().ShowHolder(true, false);
					rowIndex++;

					// sideIndex alternates between the left (0) and right (1) holder of the row.
					sideIndex = sideIndex > 0 ? 0 : sideIndex + 1;
					break;
				}
				else
				{
					// The row is taken by a special group. Both slots of that logical row are
					// skipped, and the same sticker is tried again on the next row.
					print("skip row " + currentHolderIndex);
					row.GetChild(0).GetComponent<StickerHolder>().ShowHolder(false, false);
					row.GetChild(1).GetComponent<StickerHolder>().ShowHolder(false, false);

					rowIndex += 2;
				}
			}

			ssIndex = ssIndex == stickerRowList.Count - 1 ? 0 : ssIndex + 1;
		}

		// A second pass over every row hides the normal holders of any row whose special holder
		// has data.
		foreach (Transform row in rowContainer)
		{
			StickerHolder sH = null;
			for (int k = 0; k < row.childCount; k++)
			{
				sH = row.GetChild(k).GetComponent<StickerHolder>();
				if(sH.specialHolder && sH.GetSubHoldersStickerData() != null)
				{
					row.GetChild(0).GetComponent<StickerHolder>().ShowHolder(false, false);
					row.GetChild(1).GetComponent<StickerHolder>().ShowHolder(false, false);
					break;
				}
			}
		}
            
        // The last logical row's index plus one. When this exceeds the physical rows, the rows
        // loop.
        int rows = totalRows+1;

        print("total rows: " + rows);

        allowLoop = rows > rowContainer.childCount ? true : false;

		if (!allowLoop) 
        {
			// loop all rows from row= totalRows to bottom
			// hide empty objects

			for (int k = rows - 1; k < rowContainer.childCount; k++)
			{
				// Without looping, holders from the last used row down to the end that have no
				// data are deactivated.
				for(int j=0;j<2;j++)
				{
					if (rowContainer.GetChild(k).transform.GetChild(j).GetComponent<StickerHolder>().GetNewHolderStickerData() == null)
					{
						rowContainer.GetChild(k).transform.GetChild(j).gameObject.SetActive(false);
					}
				}
			}
        }

        // Runs last. It sets holdersArranged, which lets ScrollUpdateSpecial start.
        ReArrangeHolders();
    }

    private void InstantiateSpecialHolders()
    {
        print("Instantiating special holders");
        int rowIndex = 0;
        // Four prefab types follow, one of each per row.
        specialHolderTypes = 3;

        foreach (Transform row in rowContainer)
        {
            GameObject uiObject = null;

            // Each prefab is added as a child of the row and moved to the end, so the normal
            // holders stay children 0 and 1, which BringToTop and FillAllHolders rely on.
            uiObject = Instantiate (specialStickerX6, row);
            BuildSpecialHolder(uiObject, row, rowIndex);
            
            uiObject = Instantiate(specialStickerX4, row);
            BuildSpecialHolder(uiObject, row, rowIndex);
            
            uiObject = Instantiate(specialStickerX3, row);
            BuildSpecialHolder(uiObject, row, rowIndex);

            uiObject = Instantiate(specialStickerX2, row);
            BuildSpecialHolder(uiObject, row, rowIndex);

            // Row IDs wrap at the row count, the same as in SetSpecialHolders.
            rowIndex = rowIndex == stickerRowList.Count-1 ? 0 : rowIndex+1;
        }

        specialHoldersInstantiated = true;

		SetSpecialHolders ();
    }

    private void BuildSpecialHolder(GameObject SpHolderGO, Transform parentTr, int id)
    {
        // The y position is copied from this manager's own first child, not from the row.
        SpHolderGO.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.y);
        SpHolderGO.GetComponent<StickerHolder>().specialSticker = false;

        // Both SetAsSpecialHolder overloads are called, first with the flag alone and then with
        // the row id.
        SpHolderGO.GetComponent<StickerHolder>().SetAsSpecialHolder(true);
        SpHolderGO.GetComponent<StickerHolder>().SetAsSpecialHolder(id, true);
        SpHolderGO.GetComponent<StickerHolder>().ShowHolder(false, true);

		SpHolderGO.transform.SetSiblingIndex (parentTr.childCount-1);
    }

	/// <summary>
	/// Groups of a supported size are placed into one row each, round-robin. Other groups go back
	/// into stickersData, and their keys are removed only after the loop, because a Dictionary
	/// cannot change while it is being enumerated.
	/// </summary>
	private void SetSpecialHolders()
	{
		print("Special Stickers: " + allFigusEspeciales.Count);	
		int typeIndex = 0;
		int subHoldersCount = 0;

		totalSpecialStickersHeight = 0;

		float specialStickersHeight= 0;

		List<int> keysToRemove = new List<int> ();

		int lastStickerOrderIndex = 0;

		foreach (KeyValuePair<int, List<StickerData>> sticker in allFigusEspeciales) 
		{
			// The group size decides the prefab. For example, a group of 5 goes back to the
			// general pool.
			int specialStickerType = sticker.Value.Count;
			if (specialStickerType != 6 && specialStickerType != 4 && specialStickerType != 3 && specialStickerType != 2 ) 
			{
				// add to general pull

				for(int i=0;i<sticker.Value.Count;i++)
				{
					if (!stickersData.ContainsKey (sticker.Value [i].id)) 
					{
						stickersData.Add (sticker.Value [i].id, sticker.Value [i]);
					}
				}

				keysToRemove.Add (sticker.Key);
				continue;
			}

			if (specialStickerType == 6)
			{
				specialStickersHeight = specialStickerX6.GetComponent<RectTransform> ().rect.height;
			} 
			else if (specialStickerType == 4)
			{
				specialStickersHeight = specialStickerX4.GetComponent<RectTransform> ().rect.height;
			}
			else if (specialStickerType == 3)
			{
				specialStickersHeight = specialStickerX3.GetComponent<RectTransform> ().rect.height;
			}
			else
			{
				specialStickersHeight = specialStickerX2.GetComponent<RectTransform> ().rect.height;
			}

			// The wrap counter is added to each height. For example, an x4 height of 600 adds 600
			// on the first pass over the rows and 601 on the second.
			totalSpecialStickersHeight += specialStickersHeight + subHoldersCount;

			// Reversed in place, so sub holder 0 gets the group's last-arriving sticker.
			sticker.Value.Reverse ();

			GameObject stickerHolderGO = null;

			// The ID is the row, plus the rows times completed cycles, plus the cycle count. With
			// 7 rows, groups 0 to 6 get 0 to 6, and the eighth and ninth groups get 8 and 9.
			int orderIndex = lastStickerOrderIndex + (stickerRowList.Count * typeIndex) + subHoldersCount;

			// choose specific row 

			Transform targetRow = stickerRowList [lastStickerOrderIndex];

			// Instantiate names copies with a "(Clone)" suffix, so the prefab names must match
			// "StickerEspecial x" followed by the group size.
			stickerHolderGO = targetRow.Find ("StickerEspecial x" + sticker.Value.Count + "(Clone)").gameObject;

			stickerHolderGO.GetComponent<StickerHolder>().SetSubHoldersStickerData(orderIndex, sticker.Value);
			stickerHolderGO.GetComponent<StickerHolder>().holderID = orderIndex;
			stickerHolderGO.GetComponent<StickerHolder>().ShowHolder(true, true);

			for (int k = 0; k < sticker.Value.Count; k++)
			{
				GameObject holderGO = stickerHolderGO.transform.GetChild(k).gameObject;

				// holderGO is declared inside the loop, so each listener captures its own sub
				// holder.
				holderGO.GetComponent<Button>().onClick.AddListener(() => {
					ViewSticker(holderGO); 
				});

				holderGO.GetComponent<StickerHolder>().holderID = k;
				holderGO.GetComponent<StickerHolder>().specialSticker = true;
				holderGO.GetComponent<StickerHolder>().SetHolderStickerData(k, sticker.Value[k]);
				Sticker s = new Sticker (sticker.Value [k], holderGO, specialHolder:true);
			}


			// After the last row, the next pass uses the next cycle, so it gets higher IDs and an
			// extra unit of height.
			if (lastStickerOrderIndex == stickerRowList.Count - 1) 
			{
				typeIndex++;
				subHoldersCount++;
			}

			lastStickerOrderIndex = lastStickerOrderIndex == stickerRowList.Count - 1 ? 0 : lastStickerOrderIndex+1;

        }
        for (int i = 0; i < keysToRemove.Count; i++)
        {
            allFigusEspeciales.Remove(keysToRemove[i]);
        }
    }

    /// <summary>
    /// Stacks the rows from the top down, using the first visible holder of each row as that row's
    /// height.
    /// </summary>
    public void ReArrangeHolders()
    {
        float stickerRowHeight=0;

        Transform firstRow = rowContainer.GetChild(0);
        RectTransform prevRT = null;
        float lastRowX = firstRow.GetComponent<RectTransform>().anchoredPosition.x;
        // The first row's centre sits half a holder height plus offset below the top. For example,
        // 300/2 + 40 gives -190.
        float lastRowY = -1 * (GetActiveHolderTransform (firstRow).rect.height / 2 + offset);
        firstRow.GetComponent<RectTransform>().anchoredPosition = new Vector3(lastRowX, lastRowY);


        RectTransform currentRT = null;
        for (int i = 1; i < rowContainer.childCount; i++)
        {
			Transform curRow = rowContainer.GetChild(i);
			currentRT =  rowContainer.GetChild(i - 1).GetComponent<RectTransform>();

            prevRT = GetActiveHolderTransform (currentRT);

            // A row following a row with no visible holder keeps its current position.
            if (prevRT==null)
                continue;
            
			// Centre to centre again. Continuing the example, -190 - 150 - 150 - 40 = -530.
			stickerRowHeight = currentRT.anchoredPosition.y - GetActiveHolderTransform(currentRT).rect.height / 2- GetActiveHolderTransform(curRow).rect.height/2 - offset;

			curRow.GetComponent<RectTransform>().anchoredPosition = new Vector2(lastRowX, stickerRowHeight);

            foreach (Transform h in curRow)
            {
                StickerHolder sH = h.GetComponent<StickerHolder>();

                if (sH.specialHolder)
                {
                    // Special holders are checked against the row's sibling index, and normal
                    // holders against their own data.
                    if (sH.GetSubHoldersStickerDataByHolderID(i) == null)
                        sH.ShowHolder(false, true);
                }
                else
                {
                    if (sH.GetNewHolderStickerData() == null)
                        sH.ShowHolder(false, false);
                }
            }
        }
		// Moves the bottom wrap trigger just under the last row, so looping begins from the
		// laid-out end.
		BottomLimit.transform.position = rowContainer.GetChild(rowContainer.childCount-1).transform.position - limitOffset;
        holdersArranged = true;
    }

	/// <summary>
	/// Returns the first child whose y scale is positive, or null when every child is scaled to
	/// zero.
	/// </summary>
	private RectTransform GetActiveHolderTransform(Transform row)
	{
		RectTransform result = null;

		foreach (Transform h in row)
		{
			var scale = h.GetComponent<RectTransform> ().localScale;
			if (scale.y > 0) 
			{
				result =  h.GetComponent<RectTransform> ();
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// Shared callback for every list load in the non-album scenes. It fills holder data and then
	/// schedules CargarStickersObjects.
	/// </summary>
	public void CallbackCargaInicialDePrueba(WWW www)
	{
		// Responses to superseded LoadCategory requests are dropped until the counter reaches
		// zero.
		serverResponsePending--;
		if (serverResponsePending > 0)
		{
			return;
		}


		// Cleared even on error, so a failed load leaves no data.
		stickersData.Clear();
		if (string.IsNullOrEmpty(www.error))
		{
			lastStickerDataIdLoaded = 0;
			CancelInvoke("CargarStickersObjects");

			if(CategoryTitleText)
				CategoryTitleText.text = currentCategory;

			var data = JSON.Parse(www.text);
			// Ammount of stickers
			stickerCount = data.Count;
            // The empty flag comes from the top-level count before the MyFriends challenge
            // override below, which reads the nested figuritas array instead.
            if(stickerCount == 0)
            {
                dontHaveFiguritas = true;
            }
            else
            {
                dontHaveFiguritas = false;
            }

			// In the MyFriends challenge mode the response is an object holding a figuritas array,
			// so the count comes from that array.
			if (SceneManager.GetActiveScene().name == "MyFriends" && friendStageDesafio) 
			{
				stickerCount = data ["figuritas"].Count;
			} 

			// Same loop rule and bottom-limit formula as Fill.
			allowLoop = stickerCount > holderCount ? true : false;
			scrollrect.movementType = allowLoop ? ScrollRect.MovementType.Unrestricted : ScrollRect.MovementType.Clamped;

            // Rows of sticker holder on scrollrect
            stickerHeight = stickerGos[0].GetComponent<RectTransform>().rect.height;
			// Ammount of scrolling movement
			bottomLimitVal = (stickerHeight+offset)*Mathf.CeilToInt(stickerCount / 2f)-(stickerHeight + offset)*2 - offset*2;
            // AdjustScrollRect runs only when every sticker fits in the pool, which is the
            // condition its deactivation loop needs.
            originalBottomLimitVal = bottomLimitVal;
			StickerData newSticker;
			int stickerGosIndex = 0;
            // The short list gets a fixed-height container instead of looping rows.
            if (!allowLoop)
            {
                AdjustScrollRect();
            }
			if (SceneManager.GetActiveScene().name == "MyFriends") 
			{
				if (friendStageDesafio) 
				{
					for (int i = 0; i < data ["figuritas"].Count; i++) {
						newSticker = new StickerData ();
						newSticker.id = data ["figuritas"] [i] ["id"].AsInt;
						newSticker.number = data ["figuritas"] [i] ["number"].AsInt;
						newSticker.likes = data ["figuritas"] [i] ["likes"].AsInt;
						newSticker.commentsAmount = data ["figuritas"] [i] ["comments"].AsInt;
						newSticker.imagen = data ["figuritas"] [i] ["image"].Value;
						newSticker.probability = data ["figuritas"] [i] ["probability"].AsInt;

						if (!stickersData.ContainsKey (newSticker.id)) {
							stickersData.Add (newSticker.id, newSticker);
						}
						// Diseńar figuritas
						stickerGos [stickerGosIndex].GetComponent<StickerHolder> ().SetHolderStickerData (i, newSticker);
						// A repeated id is kept out of stickersData but still goes to the next
						// holder under key i.
						stickerGosIndex = stickerGosIndex == holderCount - 1 ? 0 : stickerGosIndex+1;
						if (newSticker.id > lastStickerDataIdLoaded) {
							lastStickerDataIdLoaded = newSticker.id;
						}
					}
				} else 
                {
					for (int i = 0; i < data.Count; i++) 
					{
						newSticker = new StickerData ();
						newSticker.id = data [i] ["id"].AsInt;
						newSticker.number = data [i] ["number"].AsInt;
						newSticker.imagen = data [i] ["image"].Value;
						newSticker.count = data [i] ["count"].AsInt;
						newSticker.favorite = data [i] ["favorite"].AsBool;
						newSticker.commentsAmount = data [i] ["comments"].AsInt;
						newSticker.likes = data [i] ["likes"].AsInt;
						newSticker.pegada = data [i] ["pegada"].AsBool;
						newSticker.probability = data [i] ["probability"].AsInt;

						if (!stickersData.ContainsKey (newSticker.id)) {
							stickersData.Add (newSticker.id, newSticker);
                        }
						//--Diseńar figuritas
						stickerGos[stickerGosIndex].GetComponent<StickerHolder>().SetHolderStickerData(i, newSticker);

						stickerGosIndex = stickerGosIndex == holderCount - 1 ? 0 : stickerGosIndex+1;
						if (newSticker.id > lastStickerDataIdLoaded) {
							lastStickerDataIdLoaded = newSticker.id;
						}
					}
				}
			} else {
				//--Arma los objetos en el scroll
				
				for (int i = 0; i < data.Count; i++)
                {
					newSticker = new StickerData();
					newSticker.id = data[i]["id"].AsInt;
					newSticker.number = data[i]["number"].AsInt;
					newSticker.imagen = data[i]["image"].Value;
					newSticker.count = data[i]["count"].AsInt;
					newSticker.favorite = data[i]["favorite"].AsBool;
					newSticker.commentsAmount = data[i]["comments"].AsInt;
					newSticker.likes = data[i]["likes"].AsInt;
					newSticker.pegada = data[i]["pegada"].AsBool;
					newSticker.probability = data[i]["probability"].AsInt;

					if (!stickersData.ContainsKey(newSticker.id))
					{
						stickersData.Add(newSticker.id, newSticker);
					}
					//--Diseńar figuritas
					stickerGos[stickerGosIndex].GetComponent<StickerHolder>().SetHolderStickerData(i, newSticker);

					stickerGosIndex = stickerGosIndex == holderCount-1 ? 0 : stickerGosIndex+1;
					if (newSticker.id > lastStickerDataIdLoaded)
					{
						lastStickerDataIdLoaded = newSticker.id;
					}
				}
                
			}

            // The empty-list message appears only after a successful transport.
            if(dontHaveFiguritas)
            {
                ErrorMsj("Lo siento, el usuario no tiene las figuritas necesarias");
            }
		}
		else
		{
			ErrorMsj("Ocurrió un error. Por favor, intenta nuevamente más tarde.");
		}
		
		// Scheduled even after an error, in which case it finds no data.
		Invoke("CargarStickersObjects", 0);
	}

	/// <summary>
	/// Creates the visible Sticker objects for up to stickerBufferLimit holders. It scans ids from
	/// 0 to lastStickerDataIdLoaded, and each id found in stickersData advances one holder.
	/// </summary>
	private void CargarStickersObjects()
        {
		int stickerGosIndex = 0;
		StickerData sticker;
		int i = 0;
		int count = 0;

			// only stickerBufferLimit stickers by step, to let the UI animate and keep working on iPhone5
		for (; i < lastStickerDataIdLoaded + 1; i++)
		{
			// Stops as soon as a newer list request is pending, so stale holders are not drawn.
			if (serverResponsePending > 0)
			{
				return;
			}
			// With the limit of 14, the scan returns after filling holders 0 to 13.
			if(count >=stickerBufferLimit)
			{
				return;
			}
			if (stickersData.TryGetValue(i, out sticker))
		    {	
					lastStickerNumberloaded = sticker.number;

					// The Sticker takes its data from the holder, in holder order. The looked-up
					// entry only counts the step and records its number.
					Sticker ss = new Sticker (stickerGos[stickerGosIndex].GetComponent<StickerHolder> ().GetNewHolderStickerData (), stickerGos [stickerGosIndex]);

			    stickerGosIndex = stickerGosIndex == holderCount-1 ? 0 : stickerGosIndex+1;
					count++;
            }
        }
	}

	// Stretch content container of sticker holder rows to the bottom to apply constraints
	private void AdjustScrollRect()
    {
        // Rows of stickers
        float rowContainerHeight = (stickerHeight+offset) * Mathf.CeilToInt(stickerCount / 2f);

        // Two stickers per row plus a margin. For example, 5 stickers with a height of 300 and an
        // offset of 40 give 340*3 + 40 = 1060.
        rowContainer.sizeDelta = new Vector2(rowContainer.sizeDelta.x, rowContainerHeight+offset);
		print ("stickers: " + stickerCount);

        float stickerRowHeight=0;
        // The first row is centred half a height down, and each later row is one height plus
        // offset lower: -150, -490, -830.
        stickerRowList[0].anchoredPosition = new Vector2(stickerRowList[0].anchoredPosition.x, -stickerHeight/2);

        for (int i = 1; i < stickerRowList.Count; i++)
        {
            stickerRowHeight = stickerRowList[0].anchoredPosition.y+(stickerHeight+offset)*-i;
            stickerRowList[i].anchoredPosition = new Vector2(stickerRowList[i].anchoredPosition.x, stickerRowHeight);
        }

		// Holders beyond the sticker count are deactivated. ClearStickerInfo reactivates them on
		// the next load.
		for (int i = stickerCount; i < holderCount; i++)
        {
            stickerGos[i].SetActive(false);
        }
    }

	//----------------------------------------------------------------
	// API Server Requests
	//----------------------------------------------------------------

	/// <summary>Hace la request a server para traer todas las figus del usuario</summary>
	private static void MisFiguritas(bool reset)
	{
		Request.DoOnServer("api/v1/user/mis_figuritas", reset, CallbackMisFiguritas);
	}

	/// <summary>Procesa la respuesta de la request</summary>
	private static void CallbackMisFiguritas(WWW www)
	{
		// The local list shadows the static field. It is published at the end even when empty, so
		// the waiting coroutine always resumes.
		var results = new List<CSticker>();
		if (string.IsNullOrEmpty(www.error))
		{
			var data = JSON.Parse(www.text);
			for (int i = 0; i < data.Count; i++)
			{
				StickerData newSticker = new StickerData();
				newSticker.id = data[i]["id"].AsInt;
				newSticker.number = data[i]["number"].AsInt;
				newSticker.imagen = data[i]["image"].Value;
				newSticker.count = data[i]["count"].AsInt;
				newSticker.favorite = data[i]["favorite"].AsBool;
				newSticker.pegada = data[i]["pegada"].AsBool;

				results.Add(new CSticker(newSticker));
			}
		}
		else
		{
			Debug.LogError(www.error);
		}
		// Published before the flag is set, so the waiting coroutine never reads an old list.
		StickerManager.results = results;
		StickerManager.isResultReady = true;
	}

	/// <summary>Hace la request a server para traer todas las figus segun filtro</summary>
	private static void FetchFiguritas(StickerManager.StickerSearchFilter searchFilter, bool reset)
	{
		// The enum member's name becomes the last segment of the URL.
		Request.DoOnServer("/api/v1/figuritas/fetch_figuritas/"+ searchFilter.ToString(), reset, CallbackFetchFiguritas);
	}

	/// <summary>Procesa la respuesta de la request</summary>
	private static void CallbackFetchFiguritas(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			var data = JSON.Parse(www.text);
			for (int i = 0; i < data.Count; i++)
			{
				// Ids already stored are skipped without replacing them.
				if (stickersData.ContainsKey(data[i]["id"].AsInt))
				{
					continue;
				}

				StickerData newSticker = new StickerData();
				newSticker.id = data[i]["id"].AsInt;
				newSticker.number = data[i]["number"].AsInt;
				newSticker.imagen = data[i]["image"].Value;
				newSticker.count = data[i]["count"].AsInt;
				newSticker.favorite = data[i]["favorite"].AsBool;
				newSticker.commentsAmount = data[i]["comments"].AsInt;
				newSticker.likes = data[i]["likes"].AsInt;
				newSticker.pegada = data[i]["pegada"].AsBool;

				stickersData.Add (newSticker.id, newSticker);
				// Only the array's last element sets the highest id, and only when that element
				// was newly added.
				if (i == data.Count - 1)
				{
					lastStickerDataIdLoaded = newSticker.id;
				}
			}
		}
		else
		{
			Debug.LogError(www.error);
		}
	}

	/// <summary>Hace la request a server para traer todas las figus del usuario segun seccion</summary>
	private static void MisFiguritasBySeccion(int seccionId, bool reset)
	{
		Request.DoOnServer("api/v1/user/mis_figuritas_by_seccion/" + seccionId.ToString(), reset, CallbackMisFiguritasBySeccion);
	}

	/// <summary>Procesa la respuesta de la request</summary>
	private static void CallbackMisFiguritasBySeccion(WWW www)
	{
		var results = new List<CSticker>();
		if (string.IsNullOrEmpty(www.error))
		{
			var data = JSON.Parse(www.text);
			for (int i = 0; i < data.Count; i++)
			{
				StickerData newSticker = new StickerData();
				newSticker.id = data[i]["id"].AsInt;
				newSticker.pageId = data[i]["pagina"].AsInt;
				newSticker.seccionId = data[i]["seccion"].AsInt;
				newSticker.number = data[i]["number"].AsInt;
				newSticker.imagen = data[i]["image"].Value;
				newSticker.count = data[i]["count"].AsInt;
				newSticker.bloqueada = data[i]["bloqueada"].AsBool;
				newSticker.favorite = data[i]["favorite"].AsBool;
				newSticker.pegada = data[i]["pegada"].AsBool;

				results.Add(new CSticker(newSticker));
			}
		}
		else
		{
			Debug.LogError(www.error);
		}
		StickerManager.results = results;
		StickerManager.isResultReady = true;
	}

	/// <summary>Hace la request a server para traer todas las figus del usuario</summary>
	private static void FiguritasParaDesafiar(int usuarioId)
	{
		Request.DoOnServer("/api/v1/figuritas/figuritas_para_desafiar/" + usuarioId.ToString(), true, CallbackFiguritasParaDesafiar);
	}

	/// <summary>Procesa la respuesta de la request</summary>
	private static void CallbackFiguritasParaDesafiar(WWW www)
	{
		var results = new List<CSticker>();
		
		if (string.IsNullOrEmpty(www.error))
		{
			var data = JSON.Parse(www.text);

            // This response nests the stickers under a figuritas array, the same shape as in the
            // MyFriends challenge load.
            for (int i = 0; i < data["figuritas"].Count; i++)
            {
				StickerData newSticker = new StickerData();

				newSticker.id = data["figuritas"][i]["id"].AsInt;
				newSticker.pageId = data["figuritas"][i]["pagina"].AsInt;
				newSticker.albumId = data["figuritas"][i]["album"].AsInt;
				newSticker.seccionId = data["figuritas"][i]["seccion"].AsInt;
				newSticker.number = data["figuritas"][i]["number"].AsInt;
				newSticker.posX = data["figuritas"][i]["posX"].AsInt;
				newSticker.posY = data["figuritas"][i]["posY"].AsInt;
				newSticker.probability = data["figuritas"][i]["probability"].AsInt;
				newSticker.figuritaEspecialOrder = data["figuritas"][i]["figuritaEspecialOrder"].AsInt;
				newSticker.figuritaEspecial = data["figuritas"][i]["figuritaEspecial"].AsInt;
				newSticker.imagen = data["figuritas"][i]["image"].Value;
				newSticker.likes= data["figuritas"][i]["likes"].AsInt;

				// debugFlag is initialised to true, so every returned sticker is logged.
				if (debugFlag)
                {
					Debug.Log("ID: " + newSticker.id + "- Number: " + newSticker.number + "-URL Image: " + newSticker.imagen + "-Count: " + newSticker.count
							  + "-Favorite: " + newSticker.favorite + "-Comments: " + newSticker.comments +"-Likes: " + newSticker.likes+".");
                }
					results.Add(new CSticker(newSticker));
			}
		}
		else
		{
			Debug.LogError(www.error);
		}
		StickerManager.results = results;
		StickerManager.isResultReady = true;
	}
    
	private static void AbrirPaquete()
	{

		Request.DoOnServer("api/v1/user/abrir_paquete", true, CallbackAbrirPaquete);
	}
    
	private static void CallbackAbrirPaquete(WWW www)
	{
		var results = new List<CSticker>();
		if (string.IsNullOrEmpty(www.error))
		{
			//capturar data del request
			var data = JSON.Parse(www.text);
            
            for (int i = 0; i < data["figuritas"].Count; i++)
            {
				StickerData newSticker = new StickerData();
				newSticker.id = data["figuritas"][i]["id"].AsInt;
				newSticker.number = data["figuritas"][i]["number"].AsInt;
				newSticker.imagen = data["figuritas"][i]["image"].Value;
				newSticker.name_es = data["figuritas"][i]["name-es"].Value;
				newSticker.name_br = data["figuritas"][i]["name-br"].Value;
                
				if (debugFlag) 
				{
					Debug.Log ("ID: " + newSticker.id + "- Number: " + newSticker.number + "-URL Image: " + newSticker.imagen+ "-Nombre en Español: " +newSticker.name_es+ "-Nombre en Portugues: " +newSticker.name_br+".");
				}
				results.Add (new CSticker (newSticker));
			}

			// Success means only that the transport worked; results is published on both paths.
			StickerManager.operationDone = true;
			ProgressDataManager.CheckForAchievementsUpdate();
		}
		else
		{
			StickerManager.operationDone = false;
			Debug.LogError(www.error);
		}
		StickerManager.results = results;
		StickerManager.isResultReady = true;
	}

	private void ComprarPaquete(int cantidad)
	{
		Request.DoOnServer("api/v1/user/comprar_paquetes/" + cantidad.ToString(), true, CallbackComprarPaquete);
	}

	private void CallbackComprarPaquete(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			//capturar data del request

			var data = JSON.Parse(www.text);
			// Success requires this exact result code. Any other code counts as failure even
			// though the transport worked.
			if (data ["resultCode"].Value == "paquete.compraOK")
			{
				StickerManager.operationDone  = true;
				Debug.Log (data ["resultCode"].Value);
			}
			else
			{
				StickerManager.operationDone = false;
				Debug.Log(data ["resultCode"].Value);
			}
		}
		else
		{
			StickerManager.operationDone = false;
			Debug.LogError(www.error);
		}
		StickerManager.isResultReady = true;
	}

	private static void Invitar(string email)
	{
		Mail mailObj = new Mail ();
		mailObj.mail = email;
		string json = JsonUtility.ToJson (mailObj);

		// ASCII encoding replaces non-ASCII characters in the address with '?'.
		byte[] jsonBytes = System.Text.Encoding.ASCII.GetBytes(json);

		Request.DoOnServer("api/v1/user/invitar", true, jsonBytes, CallbackInvitar);
	}

	private static void CallbackInvitar(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			StickerManager.operationDone  = true;
			Debug.LogError(www.text);
			ProgressDataManager.CheckForAchievementsUpdate();
		}
		else
		{
			StickerManager.operationDone = false;
			Debug.LogError(www.error);
		}
		StickerManager.isResultReady = true;
	}

	/// <summary>
	/// Starts a paste. It shows the loader, asks for the section info, stores the paste context in
	/// statics and sends the paste request, whose callback reads that context.
	/// </summary>
	public static void StickTheSticker(StickerData sD, GameObject holderGO, int pSubHolderID = -1)
	{
		// Ignored while a drag is in progress.
		if (MyDraggable.IsDragging) return; 

		Loader.InstanceLoader ();

		AlbumServices.GetInfoBySection (sD.seccionId.ToString());
        draggableStickerStickerData = sD;

		// The holder's current ID is the key later used in dic or subHoldersDic.
		pastedStickerHolderID = holderGO.GetComponent<StickerHolder> ().holderID;

        Request.DoOnServer("api/v1/user/pegar_figurita/" + sD.id.ToString(), true, -1, CallbackPegarFigurita);

        //--Ya no hay encendido de figus disponibles, se cambian los sticker holders por los pegados
        //--Sets pasted sticker on holder dictionary
        pastedStickerHolderGO = holderGO;

		// Stored only when it is 0 or more, so a normal paste keeps the sub holder index from an
		// earlier special paste.
		if (pSubHolderID > -1) subHolderID = pSubHolderID;
	}

	/// <summary>
	/// Plays the paste sound, adding an AudioSource if the object lacks one, and spawns the star
	/// prefab on the pasted holder as its last child, so it draws on top.
	/// </summary>
	public void ShowStickFeedback()
	{
		AudioSource audioSource = GetComponent<AudioSource>();
		if (audioSource == null) audioSource = gameObject.AddComponent<AudioSource>();

		if(audioPegar != null)
			audioSource.clip = audioPegar;

		audioSource.Play(0);

		if (starsExplosionPrefab == null)
			starsExplosionPrefab = Resources.Load("StarsAnimPack_resources") as GameObject;
		// pastedStickerHolderGO must already be set by StickTheSticker.
		GameObject particles = Instantiate(starsExplosionPrefab, pastedStickerHolderGO.transform);
		particles.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		particles.transform.localScale = Vector3.one;
		particles.transform.SetAsLastSibling();
	}

	private static void CallbackPegarFigurita(WWW www)
	{
		// Looked up by name on every response. The success path checks it for null, but the
		// failure paths call it directly.
		sppm = GameObject.Find("StickersParaPegar").GetComponentInChildren<StickerParaPegarManager>();
        if (string.IsNullOrEmpty(www.error))
        {
			var data = JSON.Parse(www.text);

            // The transport succeeded, but the paste counts as done only for this exact result
            // code. Any other code goes to the locked-sticker messages.
            if (data["resultCode"].Value == "figurita.pegadaOk")
            {
                // Set pasted sticker data
                if (!pastedStickerHolderGO.GetComponent<StickerHolder>().specialHolder)
                { 
                    // Normal holders keep data per holder ID in dic, and special holders keep it
                    // per holder ID and sub index in subHoldersDic.
                    pastedStickerHolderGO.GetComponent<StickerHolder>().dic[pastedStickerHolderID].pegada = true;
                    pastedStickerHolderGO.GetComponent<StickerHolder>().dic[pastedStickerHolderID].recienPegada = true;
                    pastedStickerHolderGO.GetComponent<StickerHolder>().dic[pastedStickerHolderID].imagen = draggableStickerStickerData.imagen;
                }
                else
                {
                    // Uses the subHolderID stored by StickTheSticker for this paste.
                    pastedStickerHolderGO.GetComponent<StickerHolder>().subHoldersDic[pastedStickerHolderID][subHolderID].pegada = true;
                    pastedStickerHolderGO.GetComponent<StickerHolder>().subHoldersDic[pastedStickerHolderID][subHolderID].recienPegada = true;
                    pastedStickerHolderGO.GetComponent<StickerHolder>().subHoldersDic[pastedStickerHolderID][subHolderID].imagen = draggableStickerStickerData.imagen;
                }

				if (SceneManager.GetActiveScene().name == "Album")
				{
					// Update album data
					AlbumServices.GetInfoBySection(AlbumServices.lastSectionID);
				}

				instance.ShowStickFeedback ();

				// send feedback to albumUI

				if (AlbumUI.Instance == null)
				{
					// if not in album, ex. MY STICKERS scene
					AlbumServices.GetInfoBySection (draggableStickerStickerData.seccionId.ToString ());
				}
				else
				{
					// if in ALBUM scene
					AlbumUI.Instance.UpdateAlbumInfo ();
				}

				if (sppm) {
					sppm.RewindAndGetFiguritasParaPegar ();
				}
				ProgressDataManager.CheckForAchievementsUpdate ();

				// In My Stickers the whole scene reloads three seconds after the paste.
				if (SceneManager.GetActiveScene ().name == "My Stickers") {
					instance.Invoke ("ReLoadMyStickersScene", 3);	
				}

                // Fetches fresh data for the pasted sticker. Its callback also removes the loader.
                Request.DoOnServer ("api/v1/figuritas/fetchFiguritaData/" + draggableStickerStickerData.id, true, CallbackFetchStickerData);

                // Recorded only after a confirmed paste.
                IdsRecienPegados.Add(draggableStickerStickerData.id);
			} 
            else
            {
                // Portuguese gets its own texts and any other language gets Spanish. Only the two
                // lock markers produce a message; other codes show nothing.
                sppm.RewindAndGetFiguritasParaPegar ();
                if (LanguageManager.languageID == (int)SystemLanguage.Portuguese)
                {
                    if (www.text.Contains("lockedByDesafios"))
                    {
                        ErrorMsj("Desculpe, esta figurinha está sendo desafiada");
                    }
                    else if (www.text.Contains("lockedByIntercambios"))
                    {
                        ErrorMsj("Desculpe, esta figurinha está sendo trocado");
                    }
                    else if (www.error != null && www.error.Contains("lockedByDesafios"))
                    {
                        ErrorMsj("Desculpe, esta figurinha está sendo desafiada");
                    }
                    else if (www.error != null && www.error.Contains("lockedByIntercambios"))
                    {
                        ErrorMsj("Desculpe, esta figurinha está sendo trocado");
                    }
                }
                else
                {
                    if (www.text.Contains("lockedByDesafios"))
                    {
                        ErrorMsj("Lo siento, ese sticker esta siendo desafiado");
                    }
                    else if (www.text.Contains("lockedByIntercambios"))
                    {
                        ErrorMsj("Lo siento, ese sticker esta siendo intercambiado");
                    }
                    else if (www.error != null && www.error.Contains("lockedByDesafios"))
                    {
                        ErrorMsj("Lo siento, ese sticker esta siendo desafiado");
                    }
                    else if (www.error != null && www.error.Contains("lockedByIntercambios"))
                    {
                        ErrorMsj("Lo siento, ese sticker esta siendo intercambiado");

                    }
                }
            }
		}
		else
		{
            //--Figura bloqueada, otro usuario la utiliza
            //--emitir sensación de negación

            if (LanguageManager.languageID == (int)SystemLanguage.Portuguese)
            {
                if (www.text.Contains("lockedByDesafios"))
                {
                    ErrorMsj("Desculpe, esta figurinha está sendo desafiada");
                }
                else if (www.text.Contains("lockedByIntercambios"))
                {
                    ErrorMsj("Desculpe, esta figurinha está sendo trocado");
                }
                else if (www.error.Contains("lockedByDesafios"))
                {
                    ErrorMsj("Desculpe, esta figurinha está sendo desafiada");
                }
                else if (www.error.Contains("lockedByIntercambios"))
                {
                    ErrorMsj("Desculpe, esta figurinha está sendo trocado");
                }
            }
            else
            {
                if (www.text.Contains("lockedByDesafios"))
                {
                    ErrorMsj("Lo siento, ese sticker esta siendo desafiado");
                }
                else if (www.text.Contains("lockedByIntercambios"))
                {
                    ErrorMsj("Lo siento, ese sticker esta siendo intercambiado");
                }
                else if (www.error.Contains("lockedByDesafios"))
                {
                    ErrorMsj("Lo siento, ese sticker esta siendo desafiado");
                }
                else if (www.error.Contains("lockedByIntercambios"))
                {
                    ErrorMsj("Lo siento, ese sticker esta siendo intercambiado");
                 
                }
            }
			// The loader is cleared here only on transport errors; on success
			// CallbackFetchStickerData clears it, and after a non-OK result code the bar's reload does.
			Loader.DestroyLoader ();
			// Refreshes the stickers-to-paste bar after a transport error as well.
			sppm.RewindAndGetFiguritasParaPegar ();
		}

	}

	/// <summary>
	/// Overwrites the pasted holder's data with the server's current copy. The loader is removed
	/// whatever the outcome.
	/// </summary>
	private static void CallbackFetchStickerData(WWW www)
	{
		if (string.IsNullOrEmpty(www.error))
		{
			var data = JSON.Parse(www.text);
			// A special holder keeps its stickers' data in subHoldersDic, as in CallbackPegarFigurita.
			StickerHolder pastedHolder = pastedStickerHolderGO.GetComponent<StickerHolder>();
			StickerData pastedData = pastedHolder.specialHolder ? pastedHolder.subHoldersDic[pastedStickerHolderID][subHolderID]
				: pastedHolder.dic[pastedStickerHolderID];
            // The likes list is rebuilt from the response instead of being appended to.
            pastedData.userLikes = new List<string>();

			pastedData.id = data["id"].AsInt;
			pastedData.number = data["number"].AsInt;
			pastedData.imagen = data["image"].Value;
			pastedData.likes = data["likes"].AsInt;
			pastedData.commentsAmount = data["comments"].AsInt;
			pastedData.favorite = data["favorite"].AsBool;
			pastedData.pegada = data["pegada"].AsBool;
			pastedData.pageId = data["paginaId"].AsInt;
			pastedData.seccionId = data["seccionId"].AsInt;
			pastedData.recienPegada = true;

			// Copies every username from userLikes in response order.
			for (int i = 0; i < data["userLikes"].Count; i++)
			{
                pastedData.userLikes.Add(data["userLikes"][i].Value);

                if (data["userLikes"][i].Value==User.data.username)
                {
                }
                
            }
			pastedData.count = data["count"].AsInt;
		}
		else
		{
			Debug.LogError(www.error);
		}
		Loader.DestroyLoader ();
	}

	private static void ErrorMsj(string error)
	{
		// Needs a GameObject named Canvas in the scene. The message is centred and placed as the
		// last child so it draws above the rest.
		GameObject msj = Instantiate (Resources.Load("ErrorMsj"), GameObject.Find ("Canvas").transform) as GameObject;
		msj.GetComponentInChildren<Text> ().text = error;
		msj.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
		msj.transform.localScale = Vector3.one;
		msj.transform.SetAsLastSibling ();
	}

    private void ReLoadMyStickersScene()
    {
		SceneManager.LoadScene("My Stickers");
    }

    /// <summary>
    /// The member names go into request URLs through ToString, so renaming a member changes the
    /// path that is requested.
    /// </summary>
    public enum StickerSearchFilter
	{
		TODAS = 0,
		PEGADAS,
		FAVORITAS,
		REPETIDAS,
		FALTANTES
	}
}
