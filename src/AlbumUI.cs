/*
 * Drives the album screen: it builds section buttons and page bullets from section data, shows the
 * current section's progress and collects sticker pages. Static methods set AlbumID, SectionID and
 * FromMisFiguritas before the component starts, and Start uses them to choose between requesting
 * the album's sections and loading one section's pages directly. Requests go out through
 * AlbumServices, and the data comes back in through the public methods. Pages build up in
 * Misfiguritas until paginaCount have arrived; then the next Update hands them to StickerManager.
 * Update also keeps the bullet for btnMenCtrl.current opaque.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AlbumUI : MonoBehaviour
{

    public static AlbumUI Instance{ get; private set;}

    public GameObject Prefab;
    public GameObject bulletPrefab;
    GameObject[] bullets;
    public AlbumScrollSnap scrollSnap;
    public ButtonsMenuController btnMenCtrl;
    public Text albumName;
    public static int AlbumID;
    public static int SectionID;
    static bool FromMisFiguritas;
    public List<Figuritas> Misfiguritas = new List<Figuritas>();
    [Header("Current Section Data")]
    public GameObject currentSectionGO;
    public Text currAlbumTotalStickers;
    public Text currAlbumStickers;
    public Text currAlbumMissingStickers;
    public Image progressImg;
    private int currAlbumCompletedPercentage;
    public Text completedPercentagetext;
    public int paginaCount;
    public int currentPagina;
    public bool Done;
    public string currentSectionID;
    float xPos;
    float yPos;
    float btnWidth;
    int index;
    private int currAlbumStickerCount;
    public RawImage albumBackground;
    public GameObject stickersParaPegarGO;
    public GameObject levelBarGO;
    private Color transparent = new Color(1, 1, 1, 0.4f);
    private Color opaque = new Color(1, 1, 1, 1f);
    public bool backgroundImgLoaded = false;

    public AlbumUI()
    {
        // Set in the constructor, so the static refers to the most recently created instance, even
        // before Awake or Start.
        Instance = this;
    }

    public void Start()
    {
        // The flag is consumed once, so later starts fall back to requesting the album's sections.
        if (FromMisFiguritas)
        {
            FromMisFiguritas = false;
            GetPages(SectionID);
        }
        else
        {
            this.Initialize();
        }
    }


    public static void FindMatchingAlbum( int albumId)
    {

        AlbumID = albumId;
    }
    
	/// <summary>
	/// Sets the flag so the next Start skips the section list and loads this section's pages.
	/// </summary>
	public static void FindMatchingSeccion(int album, int section)
	{
		AlbumID = album;
		SectionID = section;
		FromMisFiguritas = true;
	}

    public void Initialize()
    {
        AlbumServices.GetSeccionByAlbum(AlbumID);
    }

    public void SectionButtonsBuilder(Secciones _secciones)
    {
        if(LanguageManager.languageID == (int)SystemLanguage.Portuguese)
        {
            albumName.text = _secciones.album.name_br;
        }
        else
        {
            albumName.text = _secciones.album.name_es;
        }
        // Both controllers get the same RectTransform references, one per section, in server
        // order.
        scrollSnap.bttns = new RectTransform[_secciones.secciones.Length];
        btnMenCtrl.Buttons = new RectTransform[_secciones.secciones.Length];
        for (int i = 0; i < _secciones.secciones.Length; i++)
        {
            GameObject sectionButton = Instantiate(Prefab);
            sectionButton.transform.SetParent(scrollSnap.panel,false);
            //enlazar al array converside en rectTransform
            RectTransform buttonRect = (RectTransform)sectionButton.transform;
            scrollSnap.bttns[i] = buttonRect;
            btnMenCtrl.Buttons[i] = buttonRect;

            // Buttons start at x 0 and sit 550 apart, so section 2 is at 1100.
            // AlbumScrollSnap.Initialize later reads this spacing back.
            buttonRect.anchoredPosition = Vector2.zero + new Vector2(i * 550, 0);

            sectionButton.GetComponent<SeccionButtonInfo>().SetInfo(_secciones.secciones[i]);

            sectionButton.transform.GetComponent<RectTransform>().localScale = Vector3.one;
        }

        if (bulletPrefab)
        {
            CreateBullet(_secciones.secciones.Length);
        }

        // Runs last because it reads the button count and spacing from the array filled above.
        scrollSnap.Initialize();
    }

    private void CreateBullet(int count)
    {
        btnWidth = bulletPrefab.GetComponent<RectTransform>().rect.width;
        index = -1;
        yPos = -500;
        bullets = new GameObject[count];


        for (int i = 0; i < count; i++)
        {
            // Only the first bullet keeps this start. With width 20 and count 5 it is -(20*5/2) -
            // 30/2 = -65. Each later bullet sits 1.5 widths (30) further right: -35, -5, 25, 55.
            xPos = 0 - (btnWidth * count / 2) - (btnWidth * 1.5f) / 2;

            GameObject bullet = Instantiate(bulletPrefab);
            // Bullets are parented under the object named "CenterLine", at a fixed y of -500.
            bullet.transform.SetParent(GameObject.Find("CenterLine").transform, false);
            bullet.GetComponent<RectTransform>().localScale = Vector3.one;

            if (i > 0)
            {
                xPos = bullets[i - 1].GetComponent<RectTransform>().anchoredPosition.x
                       + bullets[0].GetComponent<RectTransform>().rect.width * 1.5f;

            }
            
            bullet.GetComponent<RectTransform>().anchoredPosition = new Vector2(xPos, yPos);

            bullets[i] = bullet;
        }
    }

    public void SetCurrentSectionData(SeccionesData secData)
    {
        if (currentSectionGO)
        {
            currentSectionGO.GetComponent<SeccionButtonInfo>().SetInfo(secData);
            // int.Parse throws on decimal text such as "12.5", which float.Parse below would
            // accept.
            this.currAlbumCompletedPercentage = int.Parse(secData.completed_percentage);
        }

        if (progressImg)
        {
            progressImg.fillAmount = float.Parse(secData.completed_percentage) / 100;
        }

        if (completedPercentagetext)
        {
            // Shows the stored percentage, which only changes when currentSectionGO is set.
            completedPercentagetext.text = currAlbumCompletedPercentage + "%";
        }
    }
    public void UpdateAlbumInfo()
    {
        AlbumServices.GetInfoBySection(this.currentSectionID);
    }
    /// <summary>
    /// Converts the section info into SeccionesData so the section button can reuse SetInfo.
    /// `unblocked` becomes a string for SeccionButtonInfo's Convert.ToBoolean.
    /// </summary>
    public void SetCurrentSectionData(SeccionInfo secInfo)
    {
        SeccionesData data = new SeccionesData();
        data.completed_percentage = secInfo.porcentajeCompletado;
        data.name_es = secInfo.seccion.name_es;
        data.name_br = secInfo.seccion.name_br;
        data.image = secInfo.seccion.image;
        data.unblocked = secInfo.seccion.unblocked.ToString();

        if (currentSectionGO)
        {
            currentSectionGO.GetComponent<SeccionButtonInfo>().SetInfo(data);
            this.currAlbumCompletedPercentage = int.Parse(secInfo.porcentajeCompletado);
        }

        if (progressImg)
        {
            progressImg.fillAmount = float.Parse(secInfo.porcentajeCompletado) / 100;
        }

        if (completedPercentagetext)
        {
            completedPercentagetext.text = currAlbumCompletedPercentage + "%";
        }

        if (currAlbumTotalStickers && currAlbumStickers && currAlbumMissingStickers)
        {
            currAlbumStickerCount = int.Parse(secInfo.figuritasUser);
            currAlbumStickers.text = currAlbumStickerCount + "";
            currAlbumTotalStickers.text = secInfo.figuritasTotales;
            // Missing count is the total minus owned, parsed back from the text just set. Total
            // "120" and owned "45" give "75".
            currAlbumMissingStickers.text = (int.Parse(currAlbumTotalStickers.text) - currAlbumStickerCount).ToString();
        }
    }

    public void GetPages(int id)
    {
        // Clears the list and page counter before the request, so Done fires only after
        // paginaCount fresh pages.
        SectionID = id;
        Misfiguritas.Clear();
        currentPagina = 0;
        AlbumServices.GetSeccionAndOthers(SectionID);
    }

    /// <summary>
    /// Like GetPages, this resets the page counter, so Done fires again after paginaCount pages
    /// arrive; it reloads the current section.
    /// </summary>
    public void ReloadPages()
    {
        Misfiguritas.Clear();
        currentPagina = 0;
        AlbumServices.GetSeccionAndOthers(SectionID);
    }

    public void SetName(string name)
    {
        albumName.text = name;
        if (StickerManager.instance)
            StickerManager.instance.SetCurrentCategory(name);
    }

    /// <summary>
    /// Each call is one page. Done is set only when the counter equals paginaCount exactly, so a
    /// paginaCount of 0 never sets it.
    /// </summary>
    public void GetFiguritas(List<Figuritas> figuritas)
    {
        Misfiguritas.AddRange(figuritas);
        currentPagina++;
        if (currentPagina == paginaCount)
            Done = true;
    }

    void Update()
    {
        if (Done)
        {
            // Done is reset right after, so the callback runs once per batch.
            StickerManager.instance.CallbackAlbumDataFill(Misfiguritas);
            Done = false;
        }

        if (bullets != null)
        {
            // index starts at -1 from CreateBullet, so the first frame only lights the current
            // bullet; after that, the previous one is dimmed to 0.4 alpha.
            if (index > -1)
            {
                bullets[index].GetComponent<Image>().color = transparent;
            }
            index = btnMenCtrl.current;
            bullets[index].GetComponent<Image>().color = opaque;
        }
    }
    public void SetBackgroundImg(string imgUrl)
    {
        // The stickers panel is shown and the level bar hidden right away, before the image
        // arrives.
        Request.DoOnServerWithCache(imgUrl, GetBackgroundImageCallback);
        if (stickersParaPegarGO)
        {
            stickersParaPegarGO.SetActive(true);
        }
        if (levelBarGO)
        {
            levelBarGO.SetActive(false);
        }
    }
    private void GetBackgroundImageCallback(WWW www)
    {

        if (string.IsNullOrEmpty(www.error))
        {
            // The texture is rotated 90 degrees. The loader is removed only on success; on error
            // it is only logged.
            albumBackground.texture = TextureRotator.Rotate(www.texture, 90);
            albumBackground.color = new Color(1, 1, 1, 1);
            backgroundImgLoaded = true;
            Loader.DestroyLoader();
        }
        else
        {
            Debug.LogError(www.error);
        }
    }
    private IEnumerator GetBackgroundImage( string url)
    {
        // The coroutine form builds the full URL from Request.server and fetches without the
        // cache.
        url = Request.server + url;

        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            albumBackground.texture = TextureRotator.Rotate(www.texture, 90);
            albumBackground.color = new Color(1, 1, 1, 1);
            backgroundImgLoaded = true;
            Loader.DestroyLoader();
        }
        else
        {
            Debug.LogError(www.error);
        }

        StopCoroutine("GetBackgroundImage");
    }
}
