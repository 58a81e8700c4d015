// Stand-in for the game's server (its data): the in-memory model, loaded from seed.json, and the
// shared reads over it (levels, sticker ownership and locks, the JSON shapes several areas reply).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace GameServer
{
    public class Settings
    {
        public int PackPrice, FreeCredits, FreeCreditsHours, TriviaPrize, ItemsPerPage;
        public int[] FirstPack, AchievementGoals;
    }

    public class Country { public int Id; public string Name, Code, PhoneCode, Moneda, Lang; }
    public class Carrier { public int Id, Country, TcbCode; public string Name; }
    public class PhonePack { public int Id, Code, Credits; public float Price; public string Name, Description; public bool Subscription; public int[] Carriers; }
    public class StorePack { public string ProductId, Name, Price, Currency; public int Credits; }
    public class Level { public string Name; public int Min, Max; }
    public class Album { public int Id, Numero; public string NameEs, NameBr, Description; }
    public class Section { public int Id, Album, Numero; public string NameEs, NameBr, Description; public bool Unblocked; }
    public class Page { public int Id, Section, Number; }
    public class Sticker { public int Id, Number, Page, Rarity; public string NameEs, NameBr; }
    public class Owned { public int Count; public bool Pasted; }
    public class Comment { public int Id, Sticker, Author; public string Message; }
    public class Question { public int Id, Correct; public string MediaType, MediaFile, Es, Br; public string[] OptionsEs, OptionsBr; }
    public class RouletteSlot { public string Id, Color, Effect; public int Value; }

    public class User
    {
        public int Id;
        public string Username, Password, Email, FirstName, LastName, Gender, Pais, Carrier, AreaCode, Phone, Image;
        public long? BirthDate;
        public int Credits, Packs, TriviasRestantes, IntercambiosExtras, Points;
        public int DesafiosGanados, TriviasGanadas, AmigosInvitados, DiasConsecutivos, IntercambiosHechos, DesafiosEnviados, PaquetesAbiertos, StickersPegados;
        public bool Premium, AlreadySubscribed, FirstPackOpened;
        public string SubscriptionStatus = "notsuscribed", SubscriptionPayment = "", SubscriptionSince = "", SubscriptionPhone;
        public string ApiKey, OneSignalId;
        public DateTime NextCreditsAt;
        public List<int> Friends = new List<int>();
        public HashSet<int> Favorites = new HashSet<int>();
        public Dictionary<int, Owned> Stickers = new Dictionary<int, Owned>();
        public HashSet<string> Gratified = new HashSet<string>();
        public HashSet<string> Invited = new HashSet<string>();

        public Owned Own(int sticker)
        {
            Owned o;
            if (!Stickers.TryGetValue(sticker, out o)) Stickers[sticker] = o = new Owned();
            return o;
        }
    }

    public class Notification
    {
        public int Id, User;
        public string Tipo, Clase;
        public DateTime Date;
        public bool Read;
        public int? RelatedUser, Figurita, Intercambio, Desafio;
    }

    /// <summary>Status: 0 sent, 1 accepted (challenged answering), 2 challenged answered, 3 finished,
    /// 9 rejected, 11 challenged quit while answering, 13 challenger quit.</summary>
    public class Challenge
    {
        public int Id, Desafiante, Desafiado, FiguritaDesafiado, Status;
        public int? FiguritaDesafiante, Ganador, ScoreDesafiado, ScoreDesafiante;
        public bool Agreed;
        public int[] Questions;
        public string StatusDescription;
        public DateTime Created;
    }

    /// <summary>Status: 0 pending, 1 accepted, 2 rejected.</summary>
    public class Trade
    {
        public int Id, Solicitante, Solicitado, FiguritaSolicitado, Status;
        public int? FiguritaSolicitante;
        public DateTime Created;
    }

    public class Trivia
    {
        public int Id, User, Prize, Correct;
        public int[] Questions;
        public string Status;
    }

    public class GameState
    {
        public Settings Settings;
        public List<Country> Countries;
        /// <summary>The mails the server has sent (password resets), as a mail server would.</summary>
        public readonly List<string> MailsSent = new List<string>();
        public List<Carrier> Carriers;
        public List<PhonePack> PhonePacks;
        public List<StorePack> StorePacks;
        public List<Level> Levels;
        public List<Album> Albums;
        public List<Section> Sections;
        public List<Page> Pages;
        public List<Sticker> Stickers;
        public List<User> Users;
        public List<Comment> Comments = new List<Comment>();
        public List<Challenge> Challenges = new List<Challenge>();
        public List<Trade> Trades = new List<Trade>();
        public List<Notification> Notifications = new List<Notification>();
        public List<Question> Questions;
        public List<RouletteSlot> Roulette;
        public List<Trivia> Trivias = new List<Trivia>();

        /// <summary>Uploaded files by path (profile pictures sent with user/edits).</summary>
        public Dictionary<string, byte[]> Uploads = new Dictionary<string, byte[]>();

        /// <summary>The server's clock; a test may replace it.</summary>
        [JsonIgnore] public Func<DateTime> Now = () => DateTime.UtcNow;

        /// <summary>Draws for packs and question choices; seeded so runs repeat.</summary>
        [JsonIgnore] public Random Rng = new Random(7);

        int paidPayments;

        public static GameState Load(string path)
        {
            JsonSerializerOptions o = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };
            GameState s = JsonSerializer.Deserialize<GameState>(File.ReadAllText(path), o);
            DateTime now = s.Now();
            foreach (User u in s.Users)
            {
                u.Image = "uploads/users/" + u.Id + ".png";
                u.NextCreditsAt = now.AddHours(s.Settings.FreeCreditsHours);
                u.FirstPackOpened = true;
            }
            foreach (Challenge c in s.Challenges)
                c.StatusDescription = StatusText(c.Status);
            return s;
        }

        // ---- test hooks (in-process only; no HTTP path, setting or seed sets them) ----

        /// <summary>Lets the next billing charge or store receipt succeed (one per call).</summary>
        public void MarkNextPaymentPaidForTest() { lock (this) paidPayments++; }

        internal bool TakePayment()
        {
            if (paidPayments == 0) return false;
            paidPayments--;
            return true;
        }

        // ---- lookups ----

        public User UserByKey(string key)
        {
            if (string.IsNullOrEmpty(key)) return null;
            return Users.FirstOrDefault(u => u.ApiKey == key);
        }

        public User UserById(int id) { return Users.FirstOrDefault(u => u.Id == id); }
        public Sticker StickerById(int id) { return Stickers.FirstOrDefault(s => s.Id == id); }
        public Page PageOf(Sticker s) { return Pages.First(p => p.Id == s.Page); }
        public Section SectionOf(Sticker s) { return Sections.First(x => x.Id == PageOf(s).Section); }
        public IEnumerable<Sticker> StickersOfSection(int section)
        {
            return Stickers.Where(s => PageOf(s).Section == section);
        }

        public static string Image(Sticker s) { return "uploads/figuritas/" + s.Id + ".png"; }

        public int NextId<T>(List<T> list, Func<T, int> id) { return list.Count == 0 ? 1 : list.Max(id) + 1; }

        // ---- levels and points ----

        public Level LevelOf(User u)
        {
            Level found = Levels[0];
            foreach (Level l in Levels) if (u.Points >= l.Min) found = l;
            return found;
        }

        public int LevelNumber(User u) { return Levels.IndexOf(LevelOf(u)) + 1; }

        // ---- stickers held, locked, missing ----

        public int Held(User u, int sticker)
        {
            Owned o;
            return u.Stickers.TryGetValue(sticker, out o) ? o.Count : 0;
        }

        public bool Pasted(User u, int sticker)
        {
            Owned o;
            return u.Stickers.TryGetValue(sticker, out o) && o.Pasted;
        }

        /// <summary>Copies held in a challenge still open (0-2).</summary>
        public int LockedByChallenges(User u, int sticker)
        {
            return Challenges.Count(c => c.Status <= 2 &&
                ((c.Desafiado == u.Id && c.FiguritaDesafiado == sticker) || (c.Desafiante == u.Id && c.FiguritaDesafiante == sticker)));
        }

        public int LockedByTrades(User u, int sticker)
        {
            return Trades.Count(t => t.Status == 0 && t.Solicitado == u.Id && t.FiguritaSolicitado == sticker);
        }

        public int Free(User u, int sticker)
        {
            return Held(u, sticker) - LockedByChallenges(u, sticker) - LockedByTrades(u, sticker);
        }

        public bool Missing(User u, int sticker) { return !Pasted(u, sticker) && Held(u, sticker) == 0; }

        /// <summary>Moves one held copy from one user to another.</summary>
        public void Give(User from, User to, int sticker)
        {
            from.Own(sticker).Count--;
            to.Own(sticker).Count++;
        }

        public int Likes(int sticker) { return Users.Count(u => u.Favorites.Contains(sticker)); }
        public int CommentCount(int sticker) { return Comments.Count(c => c.Sticker == sticker); }

        public int SectionPercent(User u, int section)
        {
            List<Sticker> all = StickersOfSection(section).ToList();
            return all.Count == 0 ? 0 : all.Count(s => Pasted(u, s.Id)) * 100 / all.Count;
        }

        // ---- notifications ----

        public Notification Notify(User to, string tipo, string clase, int? desafio = null, int? intercambio = null, int? related = null, int? figurita = null)
        {
            Notification n = new Notification
            {
                Id = NextId(Notifications, x => x.Id), User = to.Id, Tipo = tipo, Clase = clase, Date = Now(),
                Desafio = desafio, Intercambio = intercambio, RelatedUser = related, Figurita = figurita
            };
            Notifications.Add(n);
            return n;
        }

        public static string StatusText(int status)
        {
            switch (status)
            {
                case 0: return "PENDIENTE";
                case 1: return "ACEPTADO";
                case 2: return "DESAFIADO_RESPONDIO";
                case 3: return "FINALIZADO";
                case 9: return "RECHAZADO";
                case 11: return "DESAFIO_VENCIDO_DESAFIADO_ABANDONA_MIENTRAS_RESPONDE";
                case 13: return "DESAFIO_VENCIDO_DESAFIANTE_ABANDONA";
                default: return "DESCONOCIDO";
            }
        }

        // ---- JSON shapes shared by several areas ----

        /// <summary>A sticker as the SimpleJSON readers take it, seen by user u.</summary>
        public JsonObject StickerJson(Sticker s, User u)
        {
            Page p = PageOf(s);
            Section sec = SectionOf(s);
            JsonArray likes = new JsonArray();
            foreach (User x in Users.Where(x => x.Favorites.Contains(s.Id))) likes.Add(x.Username);
            return new JsonObject
            {
                ["id"] = s.Id, ["number"] = s.Number, ["numero"] = s.Number, ["image"] = Image(s),
                ["name-es"] = s.NameEs, ["name-br"] = s.NameBr,
                ["count"] = Held(u, s.Id), ["pegada"] = Pasted(u, s.Id), ["favorite"] = u.Favorites.Contains(s.Id),
                ["likes"] = Likes(s.Id), ["comments"] = CommentCount(s.Id), ["probability"] = s.Rarity,
                ["pagina"] = p.Id, ["paginaId"] = p.Id, ["seccion"] = sec.Id, ["seccionId"] = sec.Id,
                ["album"] = sec.Album, ["albumId"] = sec.Album, ["posX"] = 0, ["posY"] = 0,
                ["figuritaEspecial"] = 0, ["figuritaEspecialOrder"] = 0,
                ["bloqueada"] = Free(u, s.Id) < Held(u, s.Id), ["userLikes"] = likes
            };
        }

        /// <summary>A sticker for the JsonUtility classes whose fields are all strings.</summary>
        public JsonObject StickerStrings(Sticker s, User u)
        {
            JsonObject o = new JsonObject
            {
                ["id"] = s.Id.ToString(), ["number"] = s.Number.ToString(), ["image"] = Image(s),
                ["likes"] = Likes(s.Id).ToString(), ["comments"] = CommentCount(s.Id).ToString(),
                ["favorite"] = Bool(u.Favorites.Contains(s.Id)), ["pegada"] = Bool(Pasted(u, s.Id)),
                ["count"] = Held(u, s.Id).ToString(), ["probability"] = s.Rarity.ToString(),
                ["paginaId"] = s.Page.ToString(), ["seccionId"] = SectionOf(s).Id.ToString()
            };
            return o;
        }

        public static string Bool(bool b) { return b ? "true" : "false"; }

        /// <summary>A user's public card (UsersData and the challenge/trade BasicData classes).</summary>
        public JsonObject Basic(User u)
        {
            return new JsonObject
            {
                ["email"] = u.Email, ["gender"] = u.Gender, ["id"] = u.Id.ToString(), ["username"] = u.Username,
                ["image"] = u.Image,
                ["logros"] = new JsonObject { ["nivel"] = LevelOf(u).Name.ToLowerInvariant(), ["puntos"] = u.Points.ToString() }
            };
        }

        public JsonArray Achievements(User u)
        {
            // The client maps each entry onto its achievement enum by its key.
            string[] keys = { "Desafios Ganados", "Trivias Ganadas", "Amigos Invitados", "Dias Consecutivos",
                              "Intercambios Concretados", "Desafios Enviados", "Paquetes abiertos", "Stickers pegados" };
            int[] values = { u.DesafiosGanados, u.TriviasGanadas, u.AmigosInvitados, u.DiasConsecutivos,
                             u.IntercambiosHechos, u.DesafiosEnviados, u.PaquetesAbiertos, u.StickersPegados };
            JsonArray a = new JsonArray();
            for (int i = 0; i < keys.Length; i++) a.Add(new JsonObject { ["key"] = keys[i], ["value"] = values[i] });
            return a;
        }
    }
}
