/*
 * Fetches the users suggested for swapping the selected sticker and stores them in the static
 * fetchedFriends map, keyed 0 to n-1 in response order, so a fixed row of slots can page through
 * them. Start records each slot's starting friendCardID. Initialize reads the selected sticker
 * from the Canvas, and one second later AskForFriend clears the slots and sends the request. On
 * success each slot is sent SendInfo. CheckID picks the next unused index when a slot scrolls off
 * one side, and SetInfo copies the friend at a slot's index into that slot.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Drives a row of friend slots that page through the server's suggested friends; each slot shows
/// the friend whose index in fetchedFriends equals its friendCardID.
/// </summary>
public class FetchAmigosParaIntercambiar : MonoBehaviour {


  public GameObject errorMsj;
  public string figuToUseId;
  public string friendToUseID;
  private UserDataUIFill UIdata;
  public RawImage lvlIcon;
  public Text lvlTxt;
  public List<AmigosAIntercambiar> amigos = new List<AmigosAIntercambiar>();
  /// <summary>
  /// Starting friendCardID of each slot, by position in amigos. CleanFriends and ResetFriends
  /// restore these using the same index i, so Start must have run first.
  /// </summary>
  private List<int> initialIDs = new List<int>();

  /// <summary>
  /// Static, so every instance of this component shares it, and CleanFriends empties it for all of
  /// them.
  /// </summary>
  public static Dictionary<int, UsersData> fetchedFriends = new Dictionary<int, UsersData>();

  void Start()
  {
    for (int i = 0; i < amigos.Count; i++)
    {
      initialIDs.Add(amigos[i].friendCardID);
    }

   CleanFriends();

  }

  public void Initialize()
  {
    UIdata = GameObject.Find("Canvas").GetComponent<UserDataUIFill>();
    figuToUseId = GameObject.Find("Canvas").GetComponent<InterfaceActions>().selectedStickerID;
    // Called by name, so renaming AskForFriend without changing this string stops the request from
    // being sent.
    Invoke("AskForFriend", 1f);
  }

  public void CleanFriends()
  {
    fetchedFriends.Clear();

    for (int i = 0; i < amigos.Count; i++)
    {
      amigos[i].friendPick.GetComponent<RawImage>().texture = Resources.Load("avatar_usuario_m") as Texture;
      amigos[i].friendName.text = string.Empty;
      amigos[i].friendID = string.Empty;
      amigos[i].url = string.Empty;
      amigos[i].friendCardID = initialIDs[i];
	  }
  }

  /// <summary>
  /// Unlike CleanFriends, keeps fetchedFriends and refills each restored slot from it through
  /// SetInfo.
  /// </summary>
  public void ResetFriends()
  {
    for (int i = 0; i < amigos.Count; i++)
    {
      amigos[i].friendPick.GetComponent<RawImage>().texture = Resources.Load("avatar_usuario_m") as Texture;
      amigos[i].friendName.text = string.Empty;
      amigos[i].friendID = string.Empty;
      amigos[i].url = string.Empty;
      amigos[i].friendCardID = initialIDs[i];

      SetInfo(amigos[i]);
    }
  }

  private void AskForFriend()
  {
    // Empties fetchedFriends first, because the callback uses Add with keys from 0 and would throw
    // on keys left from an earlier fetch.
    CleanFriends();
    Request.DoOnServer("api/v1/intercambios/usuarios_sugeridos/" + figuToUseId, true, AskForFriendCallback);
    Loader.InstanceLoader();
  }

  private void AskForFriendCallback(WWW www)
  {
    if ( string.IsNullOrEmpty( www.error ) )
    {
      Users users = JsonUtility.FromJson<Users>(www.text);
      for (int i = 0; i < users.users.Length; i++)
      {
        fetchedFriends.Add(i, users.users[i]);

      }

      if (users.users.Length > 0)
      {
        for (int i = 0; i < amigos.Count; i++)
        {
          // Each slot's GameObject needs a component with a SendInfo method, since by default
          // Unity reports an error when nothing receives the message.
          amigos[i].SendMessage("SendInfo");
        }
      }
      else
      {
        errorMsj.SetActive(true);
        errorMsj.GetComponent<Text>().text = "Lo siento, no tienes amigos con ese sticker para intercambiar";
      }
    }
    else
    {
      Intercambios.SetError( www );
      Debug.LogError("Error en AskForFriendCallback: " + www.error );
    }
    Loader.DestroyLoader();

  }

  /// <summary>
  /// Returns the index a slot should show next. With side true it looks past the highest index in
  /// the row, and with side false before the lowest, wrapping at the ends and stepping over indices
  /// other slots hold. Example with five friends (last index 4): slots holding 2,3,4 moving right
  /// give 5, which wraps to 0, which is free, so 0. Slots holding 0,1,2 moving left give -1, which
  /// wraps to 4. Each step-over is one pass in list order. amigos must not be empty.
  /// </summary>
  public int CheckID(AmigosAIntercambiar aAI, bool side)
  {
    int newID = 0;
    AmigosAIntercambiar edgeAmigo = amigos[0];
    // Highest valid key in fetchedFriends; with no friends this is -1.
    int lastFriendIndex = (fetchedFriends.Count-1);
    if (side)
    {
      

      for (int i = 0; i < amigos.Count; i++)
      {
        if (amigos[i].friendCardID > edgeAmigo.friendCardID)
        {
          edgeAmigo = amigos[i];

        }
      }

      newID = edgeAmigo.friendCardID + 1;


      if (newID > lastFriendIndex)
      {
        newID = 0;
        for (int i = 0; i < amigos.Count; i++)
        {
          if(newID == amigos[i].friendCardID)
          {
            newID = amigos[i].friendCardID + 1;
          }

        }

      }

      for (int i = 0; i < amigos.Count; i++)
      {
        if (newID == amigos[i].friendCardID)
        {
          newID = amigos[i].friendCardID + 1;
        }
       
      }
      
    }
    else
    {
      for (int i = 0; i < amigos.Count; i++)
      {
        if (amigos[i].friendCardID < edgeAmigo.friendCardID)
        {
          edgeAmigo = amigos[i];
        }
      }
      newID = edgeAmigo.friendCardID - 1;

     
      if (newID < 0)
      {
        newID = lastFriendIndex;
        for (int i = 0; i < amigos.Count; i++)
        {
          if (newID == amigos[i].friendCardID)
          {
            newID = amigos[i].friendCardID - 1;
          }
        }
      
      }
      for (int i = 0; i < amigos.Count; i++)
      {
         if (newID == amigos[i].friendCardID)
         {
          newID = amigos[i].friendCardID-1;
        }
         
      }

    }
    return newID;
    
  }


  public void SetInfo(AmigosAIntercambiar amigo)
  {

    // A slot whose index has no fetched friend, such as one past the end of the list, is left
    // unchanged.
    if (fetchedFriends.ContainsKey(amigo.friendCardID))
    {
      amigo.friendName.text = fetchedFriends[amigo.friendCardID].username;
      amigo.friendID = fetchedFriends[amigo.friendCardID].id;
      amigo.url = fetchedFriends[amigo.friendCardID].image;
      amigo.gender = fetchedFriends[amigo.friendCardID].gender;
      amigo.lvl = fetchedFriends[amigo.friendCardID].logros.nivel;

      if (amigo.url != string.Empty)
      {
        // Copied to a local so the image callback fills this slot's picture.
        GameObject amigoPick = amigo.friendPick;
        Request.DoOnServerWithCache( amigo.url, delegate(WWW www) { SetImageCallback(www, amigoPick); }, 96 );
      }
      else
      {
        // With no image URL, only "F" gets the female default avatar and any other gender gets the
        // male one.
        if (amigo.gender == "F")
          amigo.friendPick.GetComponent<RawImage>().texture = Resources.Load("avatar_usuario_f") as Texture;
        else
          amigo.friendPick.GetComponent<RawImage>().texture = Resources.Load("avatar_usuario_m") as Texture;


      }
      
      // lvlTxt and lvlIcon are single fields, so the level shown belongs to the last slot filled.
      SetLvl(amigo.lvl);
    }


  }

  private void SetImageCallback(WWW www, GameObject amigoPick)
  {
    if ( string.IsNullOrEmpty( www.error ) )
    {
      UIdata.DoSetImage( www.url, amigoPick );
    }
    else
    {
      Debug.Log( "CargaImagenAmigosError: " + www.error );
      Debug.Log( "CargaImagenAmigosText: " + www.text );
    }
  }

  /// <summary>
  /// Maps the five level names to labels NIVEL 1 to 5 and same-named textures. Any other value
  /// leaves the current label and icon unchanged.
  /// </summary>
  public void SetLvl(string nivel)
  {
    if (nivel == "inicial")
    {
      lvlTxt.text = "NIVEL 1";
      lvlIcon.texture = Resources.Load("inicial") as Texture;
 
    }

    else if (nivel == "bronce")
    {
      lvlTxt.text = "NIVEL 2";
      lvlIcon.texture = Resources.Load("bronce") as Texture;

    }

    else if (nivel == "plata")
    {
      lvlTxt.text = "NIVEL 3";
      lvlIcon.texture = Resources.Load("plata") as Texture;

    }

    else if (nivel == "oro")
    {
      lvlTxt.text = "NIVEL 4";
      lvlIcon.texture = Resources.Load("oro") as Texture;

    }

    else if (nivel == "luna")
    {
      lvlTxt.text = "NIVEL 5";
      lvlIcon.texture = Resources.Load("luna") as Texture;

    }

  }



}
