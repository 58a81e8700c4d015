/*
 * Drives one friend card in a scrolling challenge picker by reacting to named 2D trigger zones.
 * Entering "Trigger+1" or "Trigger-1" calls SetID with true or false. Once FetchAmigosParaDesafiar
 * holds friends, SetID may ask fetchAmigos.CheckID for a new card ID, then passes the card to
 * fetchAmigos.SetInfo to fill. While the card stays in "TriggerCenter" it is drawn on top of its
 * siblings, its Button is enabled and its level badge is refreshed. Leaving the center disables
 * the Button again.
 */
using UnityEngine;
using UnityEngine.UI;
public class AmigosADesafiar : MonoBehaviour
{
    public string friendID;
    public string url;
    public int friendCardID;
    public RawImage lvlIcon;
    public Text lvlTxt;

    public Text friendName;

    public GameObject friendPick;

    public FetchAmigosParaDesafiar fetchAmigos;
    public bool firstTime;
    

    public string lvl;
    public string gender;

    private Vector3 realPos;

	public void Start () {
        Initialize();
    }

    public void Initialize()
    {
        realPos = GetComponent<RectTransform>().anchoredPosition;
        // The BoxCollider2D keeps its scene setting until one second after Initialize, so the
        // card's trigger callbacks start only after that delay.
        Invoke("EnableColliders", 1);

    }
    public void EnableColliders()
    {
        GetComponent<BoxCollider2D>().enabled = true;
    }
    public void SetID(bool side)
    {
        firstTime = true;

        // With no fetched friends nothing happens. With one to three, SetInfo runs and the card
        // keeps its current ID, name and avatar. With more than three, the card is first blanked
        // and gets a new ID for the given side.
        if (FetchAmigosParaDesafiar.fetchedFriends.Count>0)
        {

            if (FetchAmigosParaDesafiar.fetchedFriends.Count > 3)
            {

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


    private void OnTriggerEnter2D(Collider2D col)
    {
        bool side=false;
        if (col.name =="Trigger+1")
        {
            side = true;

            SetID(side);
        }


        if (col.name == "Trigger-1")
        {
            side= false;

            SetID(side); 

        }

        // A card that reaches the center while friendCardID is still 0 makes fetchAmigos reset its
        // friends.
        if (col.name == "TriggerCenter" && friendCardID==0)
        {
            fetchAmigos.ResetFriends();
        }
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        if (col.name == "TriggerCenter")
        {
            transform.SetAsLastSibling();
            GetComponent<Button>().enabled = true;
            SetLvl(this.lvl);
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.name == "TriggerCenter")
        {
            
            GetComponent<Button>().enabled = false;

        }
        
    }

    public void SetLvl(string nivel)
    {
        // An unknown or null level name leaves the icon and text as they were.
        if (nivel == "inicial")
        {
            lvlIcon.texture = Resources.Load("inicial") as Texture;
            lvlTxt.text = "NIVEL 1";
        }
        else if (nivel == "bronce")
        {
            lvlIcon.texture = Resources.Load("bronce") as Texture;
            lvlTxt.text = "NIVEL 2";

        }
        else if (nivel == "plata")
        {
            lvlIcon.texture = Resources.Load("plata") as Texture;
            lvlTxt.text = "NIVEL 3";

        }
        else if (nivel == "oro")
        {
            lvlIcon.texture = Resources.Load("oro") as Texture;
            lvlTxt.text = "NIVEL 4";

        }
        else if (nivel == "luna")
        {
            lvlIcon.texture = Resources.Load("luna") as Texture;
            lvlTxt.text = "NIVEL 5";

        }


    }


}
