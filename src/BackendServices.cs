/*
 * Plain serializable classes that mirror the JSON the backend sends and receives: users, rankings,
 * carriers, countries, subscriptions, notifications, trivia, roulette, challenges, trades,
 * stickers and albums. Unity's JsonUtility maps each public field to the JSON key with the same
 * name. Field names must therefore match the server's keys exactly, and a field whose key does not
 * appear keeps its default. Most values arrive as strings, including numbers and flags, and an
 * absent value can arrive as the literal text "null". The computed properties on UserData and
 * Subscription turn these strings into usable values. Nested classes build up larger replies, for
 * example AlbumInfo holds SectionInfo, which holds PageInfo, which holds StickerData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

#region Datos User

/// <summary>
/// Profile of a user as the server returns it. Every value is a string, numeric ones included, and
/// the properties below parse or check these strings on each access rather than caching the result.
/// Properties are not fields, so JsonUtility neither reads nor writes them.
/// </summary>
[System.Serializable]
public class UserData
{
    /// <summary>
    /// Nested object with two strings that the PlainPassword constructor sets together. It
    /// serializes as its own JSON object under this key.
    /// </summary>
    public PlainPassword plainPassword;
    public string id;
    public string password;
    public string apiKey;
    public string username;
    public string username_canonical;
    public string firstname;
    public string lastname;
    public string pais;
    public string paquetes;
    public string email;
    public string birthdate;
    public string credits;
    public string timeNextCredits;
    public string image;
    public string gender;
    public string carrier;
    public string areaCode;
    public string phone;
    public string premium;
    public string alreadySubscribed;
    public string desafiosGanados;
    public string jerarquiaDesafios;
    public string intercambiosHechos;
    public string intercambiosExtras;
    public string enabled;
    public string segundosParaCredito;
    public string trivias_restantes;

    /// <summary>
    /// Parses phone on every read. int.Parse throws when phone is null, empty or the text "null",
    /// and it throws OverflowException past int range: "1234567890" parses, but "11234567890"
    /// exceeds 2147483647.
    /// </summary>
    public int phoneNumber
    {
        get { return int.Parse(phone); }
    }

    /// <summary>
    /// Follows the same parsing rule as phoneNumber, applied to carrier. Check first that carrier
    /// is not empty or "null", the way profilePercentage does.
    /// </summary>
    public int carrierId
    {
        get { return int.Parse(carrier); }
    }

    /// <summary>
    /// birthdate stores a count of seconds as text. When it is empty or the literal "null", the
    /// getter returns SinceEpoch(0), so callers get a date instead of an exception.
    /// </summary>
    public DateTime birthDateTime
    {
        get
        { // Transform integer to seconds
            if (!String.IsNullOrEmpty(birthdate) && !birthdate.Equals("null"))
            {
                // Non-numeric text, or a count beyond int range, still makes int.Parse throw here.
                return DateTimeUtils.SinceEpoch(int.Parse(birthdate));
            }
            return DateTimeUtils.SinceEpoch(0);
        }

        // Writes the value back as its seconds count in text, the same form the getter parses.
        set { birthdate = DateTimeUtils.SecondsSinceEpoch(value).ToString(); }
    }

    /// <summary>
    /// Percentage of ten profile fields that are filled in, from 0 to 100 in steps of 10.
    /// </summary>
    public float profilePercentage
    {
        get
        {
            // A field counts only when it is non-empty and is not the literal "null" that stands
            // for an absent value.
            var goodFields = 0;            
                        
            if (!String.IsNullOrEmpty(username) && !username.Equals("null"))
                goodFields++;
            if (!String.IsNullOrEmpty(email) && !email.Equals("null"))
                goodFields++;
            if (!String.IsNullOrEmpty(firstname) && !firstname.Equals("null"))
                goodFields++;
            if (!String.IsNullOrEmpty(lastname) && !lastname.Equals("null"))
                goodFields++;
            if (!String.IsNullOrEmpty(pais) && !pais.Equals("null"))
                goodFields++;
            if (!String.IsNullOrEmpty(birthdate) && !birthdate.Equals("null"))
                goodFields++;
            if (!String.IsNullOrEmpty(gender) && !gender.Equals("null"))
                goodFields++;
            if (!String.IsNullOrEmpty(carrier) && !carrier.Equals("null"))
                goodFields++;
            if (!String.IsNullOrEmpty(areaCode) && !areaCode.Equals("null"))
                goodFields++;
            if (!String.IsNullOrEmpty(phone) && !phone.Equals("null"))
                goodFields++;


            // The divisor 10 must equal the number of checks above. Example: seven filled fields
            // give 7 / 10f = 0.7, and times 100 that is about 70. RoundToInt absorbs the float
            // error, so the result is exactly 70.
            return (Mathf.RoundToInt((goodFields / 10f) * 100));
        }
    }
}

/// <summary>
/// Leaderboard wrapper. The list starts empty, so reading it before data is filled in gives zero
/// items instead of null.
/// </summary>
[System.Serializable]
public class TopUsers
{
    public List<TopUsersData> rankingData = new List<TopUsersData>();
}

/// <summary>
/// One leaderboard row. Points and level values stay strings as received.
/// </summary>
[System.Serializable]
public class TopUsersData
{

    public TopUsersDataLvls level;
    public string imagePath;
    public string puntos;
    public string username;
}

/// <summary>
/// Level block nested in each ranking row, with all three values kept as strings.
/// </summary>
[System.Serializable]
public class TopUsersDataLvls
{
    public string limiteParaPasarDeNivel;
    public string nivel;
    public string nivel_numero;
}

/// <summary>
/// Carriers grouped by country: an outer list of groups, each holding a list of PhoneCarrier
/// entries.
/// </summary>
[System.Serializable]
public class PhoneCarrierAll
{
    public List<PhoneCarrierByCountry> phoneCarrierByCountry = new List<PhoneCarrierByCountry>();
}

[System.Serializable]
public class PhoneCarrierByCountry
{
    public List<PhoneCarrier> phoneCarrier = new List<PhoneCarrier>();

}

/// <summary>
/// One carrier. country embeds a full Countrys record, and habilitado and tcb_enabled are flags
/// kept as text.
/// </summary>
[System.Serializable]
public class PhoneCarrier
{
    public Countrys country;
    public string habilitado;
    public string id;
    public string name;
    public string tcb_code;
    public string tcb_enabled;
}

/// <summary>
/// Unlike the list wrappers in this file, countrys has no initializer.
/// </summary>
[System.Serializable]
public class CountrysAll
{
    public Countrys[] countrys;
}

[System.Serializable]
public class Countrys
{
    public string code;
    public string habilitado;
    public string id;
    public string lang;
    public string moneda;
    public string name;
    public string phoneCode;

}

/// <summary>
/// Registration payload with only a username. RegisterReqestData wraps it for sending.
/// </summary>
[System.Serializable]
public class UserDataRegister
{
    public string username;
}

/// <summary>
/// Pair of password strings that the constructor sets in one call.
/// </summary>
[System.Serializable]
public class PlainPassword
{
    public string first;
    public string second;

    public PlainPassword(string _first, string _second)
    {
        first = _first;
        second = _second;
    }
}

/// <summary>
/// Editable profile fields. The keys firstName, lastName and birthDate are camelCase, while
/// UserData uses firstname, lastname and birthdate, so JSON for one class does not fill the other.
/// </summary>
[System.Serializable]
public class UserEditableData
{
    public string image;
    public string username;
    public string firstName;

    public string lastName;
    public string gender;
    public string country;
    public string areaCode;
    public string phone;
    public string birthDate;
    public string password;
    public string carrier;
    public string email;
}

/// <summary>
/// Reduced edit payload limited to email, password and country.
/// </summary>
[System.Serializable]
public class UserEditableDataMinimum
{
    public string email;
    public string password;
    public string country;
}

/// <summary>
/// Friend list wrapper whose list starts empty.
/// </summary>
[System.Serializable]
public class Friends
{
    public List<FriendsData> friendsData = new List<FriendsData>();
}

/// <summary>
/// Friend entry. areaCoda is filled only from a JSON key spelled exactly that way.
/// </summary>
[System.Serializable]
public  class FriendsData
{
    public string id;
    public string username;
    public string email;
    public string gender;
    public string desafios;
    public string areaCoda;
    public string jerarquia;
}

#endregion

#region Datos Subscription

/// <summary>
/// Subscription state. The two constants are compile-time strings, not instance fields, so they are
/// never serialized.
/// </summary>
[System.Serializable]
public class Subscription
{
    public const string NotSubscribed = "notsuscribed";
    public const string MPago = "mpago";

    /// <summary>
    /// Exact, case-sensitive comparison: "Active" gives false. A null status throws
    /// NullReferenceException, because Equals is called on it.
    /// </summary>
    public bool active
    {
        get { return status.Equals("active"); }
    }

    public string expiration;
    public string status;
    public string since;
    public string payment;
    public SubcriptionPack pack;
}

/// <summary>
/// Plan attached to a subscription. Price, credits and frequency stay text.
/// </summary>
[System.Serializable]
public class SubcriptionPack
{
    public string name;
    public string price;
    public string currency;
    public string frequency;
    public string frequencyUnit;
    public string credits;
}

#endregion

#region Datos Notificaiones

/// <summary>
/// Notification list reply. unreadCount is text and notifications is an array.
/// </summary>
[System.Serializable]
public class Notifications
{
    public string unreadCount;
    public Notification[] notifications;
}

[System.Serializable]
public class Notification
{
    public string clase;
    public string date;
    public string sent;
    public string tipo;
    public UserNotification user;
}

[System.Serializable]
public class UserNotification
{
    public string email;
    public string gender;
    public string id;
    public string username;
    public string image;
}

/// <summary>
/// Typed notification with an int id, bool flags, a DateTime and nested TradeData and
/// ChallengeData.
/// </summary>
[System.Serializable]
public class NotificationData
{
    public int id;
    public bool read;
    public bool sent;
    public string tipo;
    public string clase;
    public DateTime date;
    public TradeData trade;
    public ChallengeData challenge;
}

/// <summary>
/// Trade between the petitioner and requested users, each paired with the StickerData they
/// selected.
/// </summary>
[System.Serializable]
public class TradeData
{
    public int id;
    public bool tradePending;
    public Author petitioner;
    public StickerData petitionerStickerSelected;
    public Author requested;
    public StickerData requestedStickerSelected;
}

/// <summary>
/// Challenge between challenger and challenged, each with a selected sticker. winnerId and
/// stickerEarnId are ints.
/// </summary>
[System.Serializable]
public class ChallengeData
{
    public int id;
    public int status;
    public Author challenger;
    public StickerData challengerStickerSelected;
    public bool challengedAgreed;
    public Author challenged;
    public StickerData challengedStickerSelected;
    public int winnerId;
    public int stickerEarnId;
}
#endregion

#region API Service

/// <summary>
/// The default is the literal text "null", not a null reference.
/// </summary>
[System.Serializable]
public class APIService
{
    public string apiKey = "null";
}

/// <summary>
/// Same value under the snake_case key api_key, for JSON that uses that spelling.
/// </summary>
[System.Serializable]
public class APIServiceTest
{
    public string api_key = "null";
}

#endregion

#region Datos Trivias
/// <summary>
/// Trivia reply: an int trivia number plus questions. Each question has paired _br and _es texts
/// and an array of options in the same two variants.
/// </summary>
[System.Serializable]
public class Trivias
{
    public int trivia;
    public Preguntas[] preguntas;
}

[System.Serializable]
public class Preguntas
{
    public string id;
    public string mediaType;
    public string mediaFile;
    public string pregunta_br;
    public string pregunta_es;
    public Opciones[] opciones;
}

[System.Serializable]
public class Opciones
{
    public string enunciado_br;
    public string enunciado_es;
}

#endregion

#region Datos Ruleta
/// <summary>
/// Slot data in Unity types (Color, int, Sprite). RuletaSlot below keeps the same three values as
/// strings, and these classes contain no conversion between the two.
/// </summary>
[System.Serializable]
public class MyRoulette
{
    public MyRouletteSlot[] slots;
}

[System.Serializable]
public class MyRouletteSlot
{
    public Color color;
    public int id;
    public Sprite image;
}

[System.Serializable]
public class Ruleta
{
    public RuletaSlot[] slots;
}

[System.Serializable]
public class RuletaSlot
{
    public string color;
    public string id;
    public string image;
}
#endregion

#region Datos Send
/// <summary>
/// List wrapper for SendData rows. aceptado, respondio, rechazado, terminado and anulado are
/// separate text flags alongside status.
/// </summary>
[System.Serializable]
public class Send
{
    public List<SendData> sendData = new List<SendData>();
}

[System.Serializable]
public class SendData
{
    public string id;
    public string number;
    public string name;
    public string image;
    public string figuritaId;
    public string paginaId;
    public string seccionId;
    public string status;
    public string aceptado;
    public string respondio;
    public string rechazado;
    public string terminado;
    public string anulado;
}
#endregion

#region Datos Ganados
/// <summary>
/// List wrapper for GanadosData. Each row carries both sides' sticker ids and numbers, plus the
/// winning sticker's id, number and image.
/// </summary>
[System.Serializable]
public class Ganados
{
    public List<GanadosData> ganadosData = new List<GanadosData>();
}

[System.Serializable]
public class GanadosData
{
    public string id;
    public string status;
    public string ganador;
    public string desafiado;
    public string desafiante;
    public string figuritaDesafiado;
    public string figuritaDesafiante;
    public string figuritaDesafiadoId;
    public string figuritaDesafianteId;
    public string figuritaDesafiadoNumber;
    public string figuritaDesafianteNumber;
    public string figuritaGanadoraId;
    public string figuritaGanadoraNumber;
    public string imageFiguritaGanadora;
}
#endregion

#region Datos Pendiente
/// <summary>
/// List wrapper for PendientesData. The list starts empty.
/// </summary>
[System.Serializable]
public class Pendiente
{
    public List<PendientesData> pendientesData = new List<PendientesData>();
}

[System.Serializable]
public class PendientesData
{
    public string id;
    public string image;
    public string name;
    public string gender;
    public string figuritaId;
    public string paginaId;
    public string seccionId;
    public string number;
    public string status;
}
#endregion

#region Top Desafios
/// <summary>
/// List wrapper for TopDesafiosData, where cantidad is a count kept as text.
/// </summary>
[System.Serializable]
public class TopDesafios
{
    public List<TopDesafiosData> topDesafiosData = new List<TopDesafiosData>();

}

[System.Serializable]
public class TopDesafiosData
{

    public string id;
    public string username;
    public string cantidad;
}

#endregion

#region Aceptar Desafio
/// <summary>
/// Two ids sent as strings, figurita and desafio.
/// </summary>
[System.Serializable]
public  class AceptarDesafio
{
    public string figurita;
    public string desafio;
}

/// <summary>
/// Reply carrying both players, the challenge id as a nested object and the questions.
/// </summary>
[System.Serializable]
public class AceptarResponceDesafio
{
    public string accepted;
    public AceptarResponceDesafioContrincante contrincante;
    public AceptarResponceDesafioCurrentUser currentUser;
    public AceptarResponceDesafioID desafio;
    public AceptarResponceDesafioPreguntas[] preguntas;
}

/// <summary>
/// Same fields as Preguntas but a separate class, so changing one leaves the other's JSON shape
/// unchanged.
/// </summary>
[System.Serializable]
public class AceptarResponceDesafioPreguntas
{
    public string id;
    public string mediaFile;
    public string mediaType;
    public string pregunta_br;
    public string pregunta_es;
    public AceptarResponceDesafioPreguntasDataOpciones[] opciones;
}

[System.Serializable]
public class AceptarResponceDesafioPreguntasDataOpciones
{
   
    public string enunciado_br;
    public string enunciado_es;
}

[System.Serializable]
public class AceptarResponceDesafioID
{
    public string id;
}

/// <summary>
/// Same fields as AceptarResponceDesafioContrincante, and both share the figurita type.
/// </summary>
[System.Serializable]
public class AceptarResponceDesafioCurrentUser
{
    public string avatar;
    public string gender;
    public string id;
    public string username;
    public AceptarResponceDesafioContrincanteFigurita figurita;
}

[System.Serializable]
public class AceptarResponceDesafioContrincante
{
    public string id;
    public string username;
    public string avatar;
    public string gender;
    public AceptarResponceDesafioContrincanteFigurita figurita;
}



[System.Serializable]
public class AceptarResponceDesafioContrincanteFigurita
{
    public string id;
    public string image;
    public string number;
    public string pagina;
    public string seccion;
}
#endregion

#region Responder Desafio
/// <summary>
/// Answers for at most four questions: id_n pairs with respuesta_n, and there is no field for a
/// fifth.
/// </summary>
[System.Serializable]
public class ResponderDesafio
{
    public string desafio;
    public string id_1;
    public string id_2;
    public string id_3;
    public string id_4;
    public string respuesta_1;
    public string respuesta_2;
    public string respuesta_3;
    public string respuesta_4;
}
#endregion

#region Ranking desafio
[System.Serializable]
public class RankingDesafio
{
    public List<RankingDesafioData> rankingDesafioData = new List<RankingDesafioData>();

}

/// <summary>
/// Paged challenge list. currentPageNumber and totalCount are text, and data holds the rows.
/// </summary>
[System.Serializable]
public class DesafiosAll
{
    public string currentPageNumber;
    public string totalCount;
    public DesafiosData[] data;
}

/// <summary>
/// One challenge row. The basic-data and sticker-data types serve both the desafiado and desafiante
/// sides, and IntercambiosData reuses them as well.
/// </summary>
[System.Serializable]
public class DesafiosData
{
    public string createdAt;
    public string ganadorId;
    public string desafianteId;
    public string desafiadoId;
    public string desafioId;
    public string figuritaDesafiadoId;
    public string status;
    public string statusDescription;
    public string ganado;
    public string perdido;
    public string terminado;

    public DesafiosAllRecibidosDataDesafianteBasicData desafiadoBasicData;
    public DesafiosAllRecibidosDataDesafianteBasicData desafianteBasicData;
    public DesafiosAllRecibidosDataDataFiguritaDesafiadoData figuritaDesafiadoData;
    public DesafiosAllRecibidosDataDataFiguritaDesafiadoData figuritaDesafianteData;
}

[System.Serializable]
public class DesafiosAllRecibidosDataDesafianteBasicData
{
    public string email;
    public string gender;
    public string id;
    public string username;
    public string image;
    public DesafiosAllRecibidosDataDesafianteBasicDataLogros logros;
}

[System.Serializable]
public class DesafiosAllRecibidosDataDesafianteBasicDataLogros
{
    public string nivel;
    public string puntos;
}

/// <summary>
/// Sticker details shared by challenge, trade and FinalizarIntercambio replies. userLikes is a
/// string array.
/// </summary>
[System.Serializable]
public class DesafiosAllRecibidosDataDataFiguritaDesafiadoData
{
    public string comments;
    public string count;
    public string favorite;
    public string id;
    public string image;
    public string likes;
    public string number;
    public string paginaId;
    public string pegada;
    public string seccionId;
    public string probability;
    public string[] userLikes;
    public DesafiosAllRecibidosDataDesafianteBasicDataLogros logros;
}

/// <summary>
/// Two ids as strings, desafiado and figurita.
/// </summary>
[System.Serializable]
public class FetchDesafianteFigus
{
    public string desafiado;
    public string figurita;
}

/// <summary>
/// Trade list reply whose data array holds IntercambiosData rows.
/// </summary>
[System.Serializable]
public class IntercambiosAll
{
    public IntercambiosData[] data;
}

[System.Serializable]
public class IntercambiosData
{
    public string createdAt;
    public string intercambioId;
    public string solicitanteId;
    public string figuritaSolicitadoId;
    public string status;
    public string statusDescription;

    public DesafiosAllRecibidosDataDesafianteBasicData solicitanteBasicData;
    public DesafiosAllRecibidosDataDesafianteBasicData solicitadoBasicData;
    public DesafiosAllRecibidosDataDataFiguritaDesafiadoData figuritaSolicitadoData;
    public DesafiosAllRecibidosDataDataFiguritaDesafiadoData figuritaSolicitanteData;
}

/// <summary>
/// Outgoing trade payload with two ids, solicitado and figurita.
/// </summary>
[System.Serializable]
public class IntercambiosDataToSend
{
    public string solicitado;
    public string figurita;
}


[System.Serializable]
public class RankingDesafioData
{

    public string icon;
    public string name;
    public string pts;
    public string jerarquia;
    public string gender;
}

/// <summary>
/// User search or list reply. Each entry nests its logros with nivel and puntos as text.
/// </summary>
[System.Serializable]
public class Users
{
    public UsersData[] users;
}

[System.Serializable]
public class UsersData
{
    public string email;
    public string gender;
    public string id;
    public string image;
    public string username;
    public UsersDataLogros logros;
}

[System.Serializable]
public class UsersDataLogros
{
    public string nivel;
    public string puntos;
}

/// <summary>
/// Single challenge. The desafiado and desafiante types have identical fields, as do the two
/// figurita types.
/// </summary>
[System.Serializable]
public class FetchDesafio
{
    public string id;
    public string status;
    public string desafiado_agree_to_play;
    public FetchDesafioDesafiadoData desafiado;
    public FetchDesafioDesafianteData desafiante;
    public FetchDesafioFiguritaDesafiadoData figurita_desafiado;
    public FetchDesafioFiguritaDesafianteData figurita_desafiante;
}

[System.Serializable]
public class FetchDesafioDesafiadoData
{
    public string id;
    public string username;
    public string avatar;
    public string gender;
}

[System.Serializable]
public class FetchDesafioDesafianteData
{
    public string id;
    public string username;
    public string avatar;
    public string gender;
}

[System.Serializable]
public class FetchDesafioFiguritaDesafiadoData
{
    public string id;
    public string number;
    public string image;
    public string likes;
    public string comments;
    public string favorite;
}

[System.Serializable]
public class FetchDesafioFiguritaDesafianteData
{
    public string id;
    public string number;
    public string image;
    public string likes;
    public string comments;
    public string favorite;
}

/// <summary>
/// Challenge result, with all five values as strings.
/// </summary>
[System.Serializable]
public class FinalizarDesafio
{
    public string ganador;
    public string message;
    public string perdedor;
    public string perdiste;
    public string ganaste;
}

/// <summary>
/// Trade result holding each side's new sticker in the shared sticker-data shape.
/// </summary>
[System.Serializable]
public class FinalizarIntercambio
{
    public DesafiosAllRecibidosDataDataFiguritaDesafiadoData miNuevaFigu;
    public DesafiosAllRecibidosDataDataFiguritaDesafiadoData nuevaFiguRival;
}

/// <summary>
/// A user's stickers in typed form plus user_id. The list starts empty.
/// </summary>
[System.Serializable]
public class StickerStuff
{
    public List<StickerData> figuritas = new List<StickerData>();

    public string user_id;
}





/// <summary>
/// Sticker in typed form: likes, count, positions and ids are ints, and texture holds a loaded
/// Texture2D next to the imagen string. Figuritas below carries similar data entirely as strings.
/// </summary>
[System.Serializable]
public class StickerData
{
    public Texture2D texture;
    public int id;
    public int pageId;
    public int albumId;
    public int seccionId;
    public int number;
    public string name_es;
    public string name_br;
    public string imagen;
    public int posX;
    public int posY;
    public int row;
    public int column;
    public int likes;
    public int commentsAmount;
    public List<Comment> comments;
    public bool favorite;
    public bool pegada;
    public List<string> userLikes;
    public int count;
    public int probability; // 1 al 100 uno cada cien
    public int figuritaEspecialOrder;
    public int figuritaEspecial;
    public bool bloqueada;
    public bool recienPegada;
}

/// <summary>
/// Comment or notification author. id is an int, unlike the string ids in the reply classes above.
/// </summary>
[Serializable]
public class Author
{
    public int id;
    public string username;
    public string gender;
    public string email;
    public string image;
}

[Serializable]
public class Comment
{
    public int id;
    public string message;
    public Author author;
}

[Serializable]
public class Mail
{
    public string mail;
}
/// <summary>
/// Section in the typed hierarchy AlbumInfo, SectionInfo, PageInfo, StickerData.
/// completedPercentage is an int here.
/// </summary>
[Serializable]
public class SectionInfo
{
    public int id;
    public int albumId;
    public int numero;
    public string name_es;
    public string name_br;
    public string description;
    public string image;
    public List<PageInfo> paginas;
    public int figuritasCount;
    public int completedPercentage;
}

[Serializable]
public class PageInfo
{
    public int id;
    public int seccionId;
    public int number;
    public string image;
    public List<StickerData> figuritas;
}

[Serializable]
public class AlbumInfo
{
    public int id;
    public int numero;
    public string image;
    public string name_es;
    public string name_br;
    public string description;


    public List<SectionInfo> sections;
}
#endregion

#region Datos Album
/// <summary>
/// Album page reply: the page of type pagina plus its stickers in all-string form. The list starts
/// empty.
/// </summary>
[Serializable]
public class AlbumFetch
{
    public pagina pagina;
    public List<Figuritas> figuritas = new List<Figuritas>();
}

/// <summary>
/// Sections array plus the album they belong to.
/// </summary>
[Serializable]
public class Secciones
{
    public SeccionesData[] secciones;
    public Album album;
}

[Serializable]
public class Album
{
    public string description;
    public string id;
    public string name_br;
    public string name_es;
    public string numero;
}

[Serializable]
public class SeccionesData
{
    public string album;
    public string completed_percentage;
    public string description;
    public string id;
    public string image;
    public string name_br;
    public string name_es;
    public string unblocked;
}

/// <summary>
/// Section totals and completion as text. In Seccion, unblocked is a bool, while in SeccionesData
/// it is a string.
/// </summary>
[Serializable]
public class SeccionInfo
{
    public string figuritasTotales;
    public string figuritasUser;
    public string porcentajeCompletado;

    public Seccion seccion;

}

[Serializable]
public class Seccion
{
    public string album;
    public string description;
    public string id;
    public string image;
    public string name_br;
    public string name_es;
    public bool unblocked;
}

/// <summary>
/// All-string sticker row. It uses rows and columns where StickerData has row and column.
/// </summary>
[Serializable]
public class Figuritas
{
    public string album;
    public string columns;
    public string comments;
    public string figuritaEspecial;
    public string figuritaEspecialOrder;
    public string id;
    public string image;
    public string likes;
    public string number;
    public string pagina;
    public string pegada;
    public string posX;
    public string posY;
    public string probability;
    public string rows;
    public string seccion;
}

[Serializable]
public class pagina
{
    public string id;
    public string image;
    public string number;

}
#endregion

#region Datos Primer Paquete

/// <summary>
/// Stickers shown when opening the first pack, each with image, number and frame as text.
/// </summary>
[Serializable]
public class AbrirPrimerPaquete
{
    public AbrirPrimerPaqueteData[] figuritas;
}

[Serializable]
public class AbrirPrimerPaqueteData
{
    public string image;
    public string number;
    public string frame;
}

#endregion

#region Datos mis albumes completos

/// <summary>
/// Completed albums wrapper. completed_percentage and figuritasCount stay text.
/// </summary>
[Serializable]
public class MisAlbumesCompletos
{
    public List<MisAlbumesCompletosData> misAlbumesCompletosData = new List<MisAlbumesCompletosData>();
}

[Serializable]
public class MisAlbumesCompletosData
{
    public string id;
    public string description;
    public string numero;
    public string name_es;
    public string name_br;
    public string figuritasCount;
    public string completed_percentage;
}

#endregion

/// <summary>
/// Current section with its pages, plus summaries of other sections. Others has a plain name
/// besides the _br and _es variants.
/// </summary>
[Serializable]
public class SectionAndOthers
{
    public Current current;

    public List<Others> others = new List<Others>();
}

[Serializable]
public class Current
{
    public string album;
    public string completed_percentage;
    public string description;
    public string id;
    public string image;
    public string name_br;
    public string name_es;
    public List<Page> pages = new List<Page>();

}
[Serializable]
public class Page
{
    public string backgroundImage;
    public string id;
    public string number;
    public string seccion;
}
[Serializable]
public class Others
{
    public string album;
    public string completed_percentage;
    public string description;
    public string id;
    public string image;
    public string name;
    public string name_br;
    public string name_es;
}
