/*
 * Drives one friend card whose behaviour is set by the trigger colliders it overlaps. Its
 * BoxCollider2D turns on one second after Start. The side triggers Trigger+1 and Trigger-1 ask the
 * shared FetchAmigosParaIntercambiar for a new card id and send this card's data to it.
 * Overlapping TriggerCenter brings the card to the front, makes it clickable and shows its level.
 */
using UnityEngine;
using UnityEngine.UI;

public class AmigosAIntercambiar : MonoBehaviour {
    #region Variables MVC Friends
    //Ids para seleccionar donde se coloca el perfil del amigo y subirlo al servidor
    public string friendID;
    public string url;
    public int friendCardID;
    public RawImage lvlIcon;
    public Text lvlTxt;
    public Text friendName;
    public GameObject friendPick;
    public FetchAmigosParaIntercambiar fetchAmigos;
    public bool firstTime;

    private Vector3 realPos;
    public string lvl;
    public string gender;
    #endregion

        

    // Ids para obtner informacion del amigo y llenar el recuadro al azar
    #region Inicializacion MVC Fetch
    public void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        realPos = transform.GetComponent<RectTransform>().anchoredPosition;
        // Invoke finds EnableColliders by its name, so renaming that method silently keeps the
        // collider off.
        Invoke("EnableColliders", 1f);
    }

    public void EnableColliders()
    {
        gameObject.GetComponent<BoxCollider2D>().enabled = true;
    }
    #endregion

    #region SendingInfo
   //Trigger left or right
    public void SetID(bool side)
    {
        firstTime = true;

        // With no fetched friends nothing happens; with one to three, the card keeps its
        // friendCardID and only resends its info.
        if(FetchAmigosParaIntercambiar.fetchedFriends.Count > 0)
        {
            if(FetchAmigosParaIntercambiar.fetchedFriends.Count > 3)
            {
                // With more than three friends, the card is blanked to the default avatar with an
                // empty name before CheckID picks a new friendCardID for the given side.
                friendPick.GetComponent<RawImage>().texture = Resources.Load("avatar_usuario_m") as Texture;
                friendName.text = string.Empty;
                friendCardID = fetchAmigos.CheckID(this, side);
            } 

            SendInfo();
        }
    }

    private void SendInfo()
    { 
        fetchAmigos.SetInfo(this);
    }

    #endregion



    #region Colliders and Triggers

    void OnTriggerEnter2D(Collider2D col)
    {
        bool side = false;

        if (col.name == "Trigger+1")
        {
            side = true;
            SetID(side);
        }

        if (col.name == "Trigger-1")
        {
            side = false;
            SetID(side);
        }

        if (col.name == "TriggerCenter")
        {
            // A card whose friendCardID is 0 reaching the center makes the fetcher reset its
            // friends.
            if(friendCardID == 0)
            {
                fetchAmigos.ResetFriends();
            } 
        }
    }

    void OnTriggerStay2D(Collider2D col)
    {
        if (col.name == "TriggerCenter")
        {
            // This repeats on each physics step of the overlap: the card is drawn last, so on top,
            // and its level is refreshed. The exit handler disables the Button, so only the
            // centered card is clickable.
            transform.SetAsLastSibling();
            gameObject.GetComponent<Button>().enabled = true;
            SetLvl(lvl); 
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.name == "TriggerCenter")
        {
           gameObject.GetComponent<Button>().enabled = false;
        }
    }

    #endregion

    public void SetLvl(string nivel)
    {
        // Level strings it does not know leave the icon and text unchanged; for example, plata
        // gives NIVEL 3.
        if(nivel == "inicial")
        {
            lvlIcon.texture = Resources.Load("inicial") as Texture;
            lvlTxt.text = "NIVEL 1";
        }
        if (nivel == "bronce")
        {
            lvlIcon.texture = Resources.Load("bronce") as Texture;
            lvlTxt.text = "NIVEL 2";
        }
        if (nivel == "plata")
        {
            lvlIcon.texture = Resources.Load("plata") as Texture;
            lvlTxt.text = "NIVEL 3";
        }
        if (nivel == "oro")
        {
            lvlIcon.texture = Resources.Load("oro") as Texture;
            lvlTxt.text = "NIVEL 4";
        }
        if(nivel == "luna")
        {
            lvlIcon.texture = Resources.Load("luna") as Texture;
            lvlTxt.text = "NIVEL 5";
        }
    }

}
