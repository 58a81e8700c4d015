/*
 * Keeps a per-page cache of the user's notifications, fetched from the server, behind a persistent
 * singleton component. InitialLoad sets up OneSignal and waits until the OneSignal id has been
 * posted and `ready` is set. It then requests page 1, whose response sets the totals, and requests
 * the further pages up to the asked amount. Each server response is parsed through
 * NotificationBuilder into a page array stored by page number. GetNotification then reads entries
 * from those pages and prefetches pages ahead, while CallbackUpdateNotifications merges a fresh
 * page 1 into the cache. Push notifications, scene loads and mark-all-as-read end by reloading
 * pages and refreshing the unread indicator, with most state held in static fields shared by
 * coroutines and callbacks.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class NotificationManager : MonoBehaviour {
    private static NotificationManager _instance;
    public static NotificationManager Instance
    {
        get
        {
            // Unity's overloaded == also reports a destroyed object as null, so a new object is
            // built in that case; a freshly created GameObject carries no NotificationManager, so
            // AddComponent is the branch that runs.
            if (_instance==null)
            {
                GameObject newObject = new GameObject("NotificationManager");
                _instance = newObject.GetComponent<NotificationManager>() != null ? newObject.GetComponent<NotificationManager>() : newObject.AddComponent<NotificationManager>();
                // Unity throws when a tag is assigned that is not defined in the project's tag
                // list, so this tag must exist.
                _instance.tag = "DontDestroyTag";
                DontDestroyOnLoad(_instance);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Keys are 1-based page numbers; each array is sized by the itemsPerPage of its response, so a
    /// short last page ends in null slots, which GetNotification returns as null and the update
    /// merge treats as the end of the cache.
    /// </summary>
    private Dictionary<int, NotificationData[]> notificationPages = new Dictionary<int, NotificationData[]>();
    /// <summary>
    /// count, unreadCount and itemsPerPage stay at -1 until a page-1 response arrives; InitialLoad
    /// waits on count leaving -1, and only page-1 responses reset these three.
    /// </summary>
    private static int count = -1;
    private static int unreadCount = -1;
    private static int itemsPerPage = -1;
    /// <summary>
    /// Pages requested so far; GetNotification only prefetches a page at or beyond this number.
    /// </summary>
    private static int lastNotificationPageRequested = 0;
    private static int lastNotificationObtained = 0;
    /// <summary>
    /// Set by InitialLoad to the number of pages it loaded; GetNotification uses it as the prefetch
    /// distance and the update merge as its page limit.
    /// </summary>
    private static int cachePagesAmount = 0;
    /// <summary>
    /// Cleared by InitialLoad and Update, set again by CallbackStoreOneSignalID or
    /// CallbackUpdateNotifications, whether or not their request succeeded, which releases the
    /// waiting coroutine.
    /// </summary>
    private static bool ready = false;
    private static string lastSceneLoaded = string.Empty;
    /// <summary>
    /// Passed to the unread indicator when page 1 arrives; set on entering Menu from another scene
    /// and cleared after an update response.
    /// </summary>
    private static bool mustAnimateNotifications = false;
    /// <summary>
    /// Makes the first arrival in Menu skip the reload that later arrivals trigger.
    /// </summary>
    private static bool OnInitial = true;

    /// <summary>
    /// Runs once before any static member is first used, so the singleton object already exists
    /// when InitialLoad or a server callback reaches Instance.
    /// </summary>
    static NotificationManager()
    {
        GameObject newObject = new GameObject("NotificationManager");
        _instance = newObject.GetComponent<NotificationManager>() != null ? newObject.GetComponent<NotificationManager>() : newObject.AddComponent<NotificationManager>();
        _instance.tag = "DontDestroyTag";
        DontDestroyOnLoad(_instance);
    }

    /// <summary>
    /// callbackUpdated runs only after the page-1 update response has been merged and `ready` is
    /// set again.
    /// </summary>
    public void UpdateNotificationManager(Action callbackUpdated = null)
    {
        this.StartCoroutine(Update(callbackUpdated));
    }

    /// <summary>
    /// Unity calls this after each scene load; it only acts when the newly active scene is Menu,
    /// judging by the scene that was loaded before it.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        if (SceneManager.GetActiveScene().name.CompareTo("Menu") == 0)
        {
            // Arriving from any scene other than Notifications hides the indicator and reloads
            // three pages, so the page-1 response can show it again, animated.
            if (lastSceneLoaded.CompareTo("Notifications") != 0)
            {
                if (NotificationButtonController.Instance != null)
                {
                    NotificationButtonController.Instance.SetUnreadNewNotifications(false);
                }
                mustAnimateNotifications = true;
                if (!OnInitial)
                {
                    this.StartCoroutine(InitialLoad(3, null));
                }
                OnInitial = false;
            }
            else
            {
                // Coming back from the Notifications scene means the list has been seen, so the
                // unread total is zeroed and the indicator hidden without a reload.
                unreadCount = 0;
                if (NotificationButtonController.Instance != null)
                {
                    NotificationButtonController.Instance.SetUnreadNewNotifications(false);
                }
            }
        }
        // Stored only after the checks above, so on the next load it still names the previous
        // scene.
        lastSceneLoaded = SceneManager.GetActiveScene().name;
    }
    /// <summary>
    /// Hides the unread indicator, then reloads three pages; the page-1 response shows it again if
    /// mustAnimateNotifications is set.
    /// </summary>
    private void ActualizarGloboDeNotificaciones()
    {
        if (NotificationButtonController.Instance != null)
        {
            NotificationButtonController.Instance.SetUnreadNewNotifications(false);
        }
        this.StartCoroutine(InitialLoad(3, null));

    }
    /// <summary>
    /// The coroutine is started by name, so renaming DoReload requires changing this string.
    /// </summary>
    public static void ReLoad()
    {
        Instance.StartCoroutine("DoReload");
    }
    IEnumerator DoReload()
    {
        UpdateNotifications();
        Loader.InstanceLoader();
        // The scene change follows a fixed five-second wait, not the `ready` flag set by the
        // page-1 response.
        yield return new WaitForSeconds(5f);
        Loader.DestroyLoader();
        SceneManager.LoadScene("Notifications");
    }

    /// <summary>
    /// The caller must run this as a coroutine; callback runs once the page requests have been
    /// sent, while the responses for pages after 1 may still be pending.
    /// </summary>
    public static IEnumerator InitialLoad(int pagesAmount, Action callback)
    {
        InitializeOneSignal();
        ready = false;
        RequestOneSignalIdFromUser();
        // Released by CallbackStoreOneSignalID, which runs once OneSignal reports the ids and the
        // server answers the store request.
        yield return new WaitUntil(() => ready);
        GetNotificationPage(1);
        // count leaves -1 only when a page-1 response is parsed, so this also waits for
        // itemsPerPage, which the next steps divide by and compare against.
        yield return new WaitWhile(() => count == -1);
        // Each load starts the count of requested pages again from page 1, so a repeated load
        // does not raise it past the pages GetNotification reads ahead.
        lastNotificationPageRequested = 1;

        // Further pages are requested only when more than one page exists; with pagesAmount 3,
        // pages 2 and 3 are requested and the counter ends at 3.
        if (count > itemsPerPage)
        {
            for (int i = 2; i <= pagesAmount; i++)
            {
                GetNotificationPage(i);
                lastNotificationPageRequested++;
            }
        }
        cachePagesAmount = pagesAmount;
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Treats notificationIndex as 1-based and returns null while the page holding it is not cached
    /// yet, because page requests are answered asynchronously, so callers need to ask again later.
    /// </summary>
    public static NotificationData GetNotification(int notificationIndex)
    {
        NotificationData[] notificationPage;
        // With itemsPerPage 10, index 11 gives floor(11/11 + 1) = 2 and a slot of 11 - 10 - 1 = 0,
        // the first entry of page 2; index 21 first gives page 2, slot 10, which the loop below
        // moves on to page 3, slot 0.
        int pageNotification = Mathf.FloorToInt((notificationIndex / (itemsPerPage + 1f)) + 1);
        int relativeNotificationIndex = notificationIndex - itemsPerPage * (pageNotification - 1) - 1, pageNotificationToRequest = pageNotification + cachePagesAmount;
        // Each pass moves one page on, but the page is clamped to the page total, so the slot can
        // be corrected even when the page number cannot advance.
        if (relativeNotificationIndex >= itemsPerPage)
        {
            do
            {
                relativeNotificationIndex -= itemsPerPage;
                pageNotification = pageNotification < NumberOfNotificationsPages() ? pageNotification + 1 : NumberOfNotificationsPages();
                pageNotificationToRequest = pageNotification + cachePagesAmount;
            } while (relativeNotificationIndex >= itemsPerPage);
        }
        // Only index 0 or below lands here; each pass steps up one slot and the page stays clamped
        // at 1, so index 0 resolves to page 1, slot 0.
        if (relativeNotificationIndex < 0)
        {
            do
            {
                relativeNotificationIndex++;
                pageNotification = pageNotification > 1 ? pageNotification - 1 : 1;
                pageNotificationToRequest = pageNotification + cachePagesAmount;
            } while (relativeNotificationIndex < 0);
        }
        // A page exists only while its first position, (page - 1) * itemsPerPage, is below count;
        // with count 25 and itemsPerPage 10, page 4 starts at 30 and is not requested.
        bool notLastPage = !IsLastNotification((pageNotificationToRequest - 1) * itemsPerPage);
        Debug.Log(pageNotificationToRequest * itemsPerPage);
        // The prefetch target lies cachePagesAmount pages past the page being read, and the
        // ContainsKey check stops it from being asked for twice once stored.
        if (pageNotificationToRequest >= lastNotificationPageRequested && notLastPage && !Instance.notificationPages.ContainsKey(pageNotificationToRequest))
        {
            Debug.Log("Pido la pagina = " + pageNotificationToRequest);
            // Here the page number is compared with the notification total held in count.
            if (pageNotificationToRequest <= NotificationsAmount())
            {
                GetNotificationPage(pageNotificationToRequest);
                lastNotificationPageRequested++;
            }
        }

        if (relativeNotificationIndex > -1)
        {
            // Slots past the end of a short last page are null, so those indices return null too.
            if (Instance.notificationPages.TryGetValue(pageNotification, out notificationPage))
            {
                return notificationPage[relativeNotificationIndex];
            }
            else
                return null;
        }
        else
            return null;
    }
    public static void GetNotificationPage(int pageNumber)
    {
        GetAllNotifications(pageNumber);
    }

    public static int NotificationsAmount()
    {
        return count;
    }
    /// <summary>
    /// Rounds up, so 25 notifications at 10 per page make 3 pages.
    /// </summary>
    public static int NumberOfNotificationsPages()
    {
        return Mathf.CeilToInt((float)NotificationsAmount() / itemsPerPage);
    }
    public static int NotificationsUnreadAmount()
    {
        return unreadCount;
    }
    /// <summary>
    /// With a 0-based position this is true once the position is at or beyond the total.
    /// </summary>
    public static bool IsLastNotification(int notificationIndex)
    {
        return notificationIndex >= count;
    }

    /// <summary>
    /// Merges a fresh page 1 into the cache and waits for CallbackUpdateNotifications to set
    /// `ready` before calling back.
    /// </summary>
    static IEnumerator Update(Action callbackUpdated = null)
    {
        ready = false;
        UpdateNotifications();
        yield return new WaitUntil(() => ready);
        if (callbackUpdated != null)
        {
            callbackUpdated();
        }
    }

    /// <summary>
    /// Fields common to every notification are read first; the kind-specific parts are filled only
    /// for the three clase values tested below, and any other value leaves trade and challenge
    /// unset.
    /// </summary>
    static NotificationData NotificationBuilder(SimpleJSON.JSONNode notificationNode)
    {
        NotificationData notification = new NotificationData();
        notification.id = notificationNode["id"].AsInt;
        notification.read = notificationNode["read"].AsBool;
        notification.sent = notificationNode["sent"].AsBool;
        notification.tipo = notificationNode["tipo"].Value;
        notification.clase = notificationNode["clase"].Value;
        // RoundtripKind keeps the offset or UTC marker of an ISO 8601 date in the result's Kind,
        // and DateTime.Parse throws FormatException for a string it cannot read.
        notification.date = DateTime.Parse(notificationNode["date"].Value, null, System.Globalization.DateTimeStyles.RoundtripKind);

        // This class and notifications.intercambios are parsed the same way, with the full user
        // record and sticker placement, unlike the shorter SwapBuilder.
        if (notification.clase == "notifications")
        {
            TradeData trade = new TradeData();
            trade.id = notificationNode["intecambioId"].AsInt;
            trade.tradePending = notificationNode["intercambioPending"].AsBool;

            Author petitioner = new Author();
            petitioner.id = notificationNode["related_user"]["id"].AsInt;
            petitioner.username = notificationNode["related_user"]["username"].Value;
            petitioner.gender = notificationNode["related_user"]["gender"].Value;
            petitioner.image = notificationNode["related_user"]["image"].Value;
            petitioner.email = notificationNode["related_user"]["email"].Value;
            trade.petitioner = petitioner;

            StickerData petitionerStickerSelected = new StickerData();
            petitionerStickerSelected.id = notificationNode["figurita"]["id"].AsInt;
            petitionerStickerSelected.number = notificationNode["figurita"]["number"].AsInt;
            petitionerStickerSelected.pageId = notificationNode["figurita"]["pagina"].AsInt;
            petitionerStickerSelected.seccionId = notificationNode["figurita"]["seccion"].AsInt;
            petitionerStickerSelected.albumId = notificationNode["figurita"]["album"].AsInt;
            petitionerStickerSelected.imagen = notificationNode["figurita"]["image"].Value;
            petitionerStickerSelected.probability = notificationNode["figurita"]["probability"].AsInt;
            petitionerStickerSelected.figuritaEspecial = notificationNode["figurita"]["figuritaEspecial"].AsInt;
            petitionerStickerSelected.figuritaEspecialOrder = (notificationNode["figurita"]["figuritaEspecialOrder"].AsInt);
            petitionerStickerSelected.likes = notificationNode["figurita"]["likes"].AsInt;
            petitionerStickerSelected.commentsAmount = notificationNode["figurita"]["comments"].AsInt;
            petitionerStickerSelected.posX = notificationNode["figurita"]["posX"].AsInt;
            petitionerStickerSelected.posY = notificationNode["figurita"]["posY"].AsInt;

            trade.petitionerStickerSelected = petitionerStickerSelected;


            notification.trade = trade;
        }
        if (notification.clase == "notifications.intercambios")
        {
            TradeData trade = new TradeData();
            trade.id = notificationNode["intecambioId"].AsInt;
            trade.tradePending = notificationNode["intercambioPending"].AsBool;

            Author petitioner = new Author();
            petitioner.id = notificationNode["related_user"]["id"].AsInt;
            petitioner.username = notificationNode["related_user"]["username"].Value;
            petitioner.gender = notificationNode["related_user"]["gender"].Value;
            petitioner.image = notificationNode["related_user"]["image"].Value;
            petitioner.email = notificationNode["related_user"]["email"].Value;
            trade.petitioner = petitioner;

            StickerData petitionerStickerSelected = new StickerData();
            petitionerStickerSelected.id = notificationNode["figurita"]["id"].AsInt;
            petitionerStickerSelected.number = notificationNode["figurita"]["number"].AsInt;
            petitionerStickerSelected.pageId = notificationNode["figurita"]["pagina"].AsInt;
            petitionerStickerSelected.seccionId = notificationNode["figurita"]["seccion"].AsInt;
            petitionerStickerSelected.albumId = notificationNode["figurita"]["album"].AsInt;
            petitionerStickerSelected.imagen = notificationNode["figurita"]["image"].Value;
            petitionerStickerSelected.probability = notificationNode["figurita"]["probability"].AsInt;
            petitionerStickerSelected.figuritaEspecial = notificationNode["figurita"]["figuritaEspecial"].AsInt;
            petitionerStickerSelected.figuritaEspecialOrder = (notificationNode["figurita"]["figuritaEspecialOrder"].AsInt);
            petitionerStickerSelected.likes = notificationNode["figurita"]["likes"].AsInt;
            petitionerStickerSelected.commentsAmount = notificationNode["figurita"]["comments"].AsInt;
            petitionerStickerSelected.posX = notificationNode["figurita"]["posX"].AsInt;
            petitionerStickerSelected.posY = notificationNode["figurita"]["posY"].AsInt;
            trade.petitionerStickerSelected = petitionerStickerSelected;


            notification.trade = trade;

        }
        // pegada is read from the notification's own figuritaGanadora and applied to both
        // challenge stickers, and stickerEarnId comes from the same object.
        if (notification.clase == "notifications.desafios")
        {
            bool pegada = notificationNode["figuritaGanadora"]["pegada"].AsBool;
            notification.challenge = ChallengeBuilder(notificationNode["desafio"], pegada);
            notification.challenge.stickerEarnId = (notificationNode["figuritaGanadora"]["id"].AsInt);
        }

        return notification;
    }
    /// <summary>
    /// Builds a trade from the same keys as NotificationBuilder, but keeps only the user id and
    /// username and the short sticker form.
    /// </summary>
    static TradeData SwapBuilder(SimpleJSON.JSONNode swapNode)
    {
        TradeData trade = new TradeData();
        trade.id = swapNode["intecambioId"].AsInt;
        trade.tradePending = swapNode["intercambioPending"].AsBool;
        trade.petitioner = UserBuilder(swapNode["related_user"]);
        trade.petitionerStickerSelected = StickerBuilder(swapNode["figurita"]);
        return trade;
    }
    /// <summary>
    /// challengerStickerSelected is read from the figurita_desafiado key and
    /// challengedStickerSelected from figurita_desafiante; an empty sticker object gives null.
    /// </summary>
    static ChallengeData ChallengeBuilder(SimpleJSON.JSONNode challengeNode, bool pegada)
    {
        ChallengeData challenge = new ChallengeData();
        challenge.id = challengeNode["id"].AsInt;
        challenge.status = challengeNode["status"].AsInt;
        challenge.challenger = UserBuilder(challengeNode["desafiante"]);
        if (challengeNode["figurita_desafiado"].Count != 0)
        {
            challenge.challengerStickerSelected = StickerBuilder(challengeNode["figurita_desafiado"], pegada);
        }
        else
            challenge.challengerStickerSelected = null;
        challenge.challengedAgreed = challengeNode["desafiado_agree_to_play"].AsBool;
        challenge.challenged = UserBuilder(challengeNode["desafiado"]);
        if (challengeNode["figurita_desafiante"].Count != 0)
        {
            challenge.challengedStickerSelected = StickerBuilder(challengeNode["figurita_desafiante"], pegada);
        }
        else
            challenge.challengedStickerSelected = null;

        // When the challenged user agreed and a winning sticker id is present, the winner is the
        // user whose selected sticker has that id; for example, id 42 matching
        // challengerStickerSelected.id 42 gives the challenger. Agreement with a winning id of 0
        // leaves winnerId at its default.
        if (challenge.challengedAgreed)
        {
            if (challengeNode["figuritaGanadora"]["id"].AsInt != 0)
            {
                if (challengeNode["figuritaGanadora"]["id"].AsInt == challenge.challengerStickerSelected.id)
                    challenge.winnerId = challenge.challenger.id;
                else
                    challenge.winnerId = challenge.challenged.id;
            }
        }
        else
        {
            // Without agreement the challenger is recorded as the winner.
            challenge.winnerId = challenge.challenger.id;
        }

        return challenge;
    }
    static Author UserBuilder(SimpleJSON.JSONNode authorNode)
    {
        Author author = new Author();
        author.id = authorNode["id"].AsInt;
        author.username = authorNode["username"].Value;
        return author;
    }
    static StickerData StickerBuilder(SimpleJSON.JSONNode stickerNode)
    {
        StickerData sticker = new StickerData();
        sticker.id = stickerNode["id"].AsInt;
        sticker.number = stickerNode["number"].AsInt;
        sticker.imagen = stickerNode["image"].Value;
        sticker.likes = stickerNode["likes"].AsInt;
        sticker.commentsAmount = stickerNode["comments"].AsInt;
        return sticker;
    }
    /// <summary>
    /// Same fields as the overload above, plus the pegada flag.
    /// </summary>
    static StickerData StickerBuilder(SimpleJSON.JSONNode stickerNode, bool pegada)
    {
        StickerData sticker = new StickerData();
        sticker.id = stickerNode["id"].AsInt;
        sticker.number = stickerNode["number"].AsInt;
        sticker.imagen = stickerNode["image"].Value;
        sticker.likes = stickerNode["likes"].AsInt;
        sticker.commentsAmount = stickerNode["comments"].AsInt;
        sticker.pegada = pegada;
        return sticker;
    }
    ///////////
    /// SERVER
    ///////////

    public static void CacheAllNotifications()
    {
        // With no pages the scroll view is told at once that caching has finished, because no
        // response will arrive to tell it.
        if (NumberOfNotificationsPages() < 1)
        {
            ScrollViewController scrollView = FindObjectOfType<ScrollViewController>();
            if (scrollView != null)
            {
                scrollView.EndCacheNotifications();
            }
        }
        else
        {
            for (int i = 1; i <= NumberOfNotificationsPages(); i++)
            {
                GetAllNotifications(i);
            }
        }
    }
    /// <summary>
    /// The page number is appended to the path; the response is handled by
    /// CallbackGetAllNotifications.
    /// </summary>
    static void GetAllNotifications(int notificationPageNumber)
    {
        Request.SetHeader("Content-Type", string.Empty);
        Request.DoOnServer("api/v1/user/allNotifications/" + notificationPageNumber.ToString(),true, CallbackGetAllNotifications);
    }
    static void CallbackGetAllNotifications(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            SimpleJSON.JSONNode N = SimpleJSON.JSONNode.Parse(www.text);
            // Only page 1 carries the totals that are stored, and its arrival also shows the
            // unread indicator, animated or not according to mustAnimateNotifications.
            if (N["page"].AsInt == 1)
            {
                count = N["count"].AsInt;
                unreadCount = N["unreadCount"].AsInt;
                itemsPerPage = N["itemsPerPage"].AsInt;
                if (NotificationButtonController.Instance != null)
                {
                    NotificationButtonController.Instance.SetUnreadNewNotifications(mustAnimateNotifications);
                }
            }

            if (N["notifications"].Count > 0)//Valido si es que no tengo notificaciones.
            {
                // The array takes the response's itemsPerPage slots while only the returned
                // entries are filled, which leaves trailing nulls on a short page.
                NotificationData[] notifications = new NotificationData[N["itemsPerPage"].AsInt];
                for (int i = 0; i < N["notifications"].Count; i++)
                {
                    notifications[i] = NotificationBuilder(N["notifications"][i]);
                }

                // A page fetched again replaces the earlier array, so re-reading pages 1 to 3
                // refreshes them.
                if (!Instance.notificationPages.ContainsKey(N["page"].AsInt))
                {
                    Instance.notificationPages.Add(N["page"].AsInt, notifications);
                }
                else
                {
                    Instance.notificationPages[N["page"].AsInt] = notifications;
                }
                lastNotificationObtained++;
            }

        }
        else
        {
            Debug.LogError(www.error);
        }
        // Checked after errors too: the scroll view is told caching has ended when nothing is
        // cached, when every page is cached, or when pages 1 to 14 are present.
        if (Instance.notificationPages.Count == 0 || Instance.notificationPages.Count == NumberOfNotificationsPages() || Instance.LoadedFirstPages(15))
        {
            ScrollViewController scrollView = FindObjectOfType<ScrollViewController>();
            if (scrollView != null)
            {
                scrollView.EndCacheNotifications();
            }

        }
    }
    /// <summary>
    /// Checks keys 1 to pageLimit - 1, so 15 checks fourteen pages; a limit of 1 checks none and
    /// returns true.
    /// </summary>
    bool LoadedFirstPages(int pageLimit)
    {
        bool value = true;
        for (int i = 1; i < pageLimit; i++)
        {
            NotificationData[] notifications;
            if (!Instance.notificationPages.TryGetValue(i, out notifications))
            {
                value = false;
                break;
            }
        }
        return value;
    }

    /// <summary>
    /// The server's answer is applied to the cached pages by CallbackMarkAsAllRead, which then
    /// refreshes the indicator.
    /// </summary>
    public static void MarkAllAsRead()
    {
        Request.DoOnServer("api/v1/notifications/markAllAsRead",true, CallbackMarkAsAllRead);
    }
    static void CallbackMarkAsAllRead(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            SimpleJSON.JSONNode N = SimpleJSON.JSONNode.Parse(www.text);
            int limit = N["notificationsMarkedAsReadCount"].AsInt, notificationsPages, notificationPageRemain;
            // The marked total is taken to cover the first cached entries in order: with 25 marked
            // and 10 per page, pages 1 and 2 are fully marked and page 3 gets 25 - 20 = 5; with 20
            // marked, page 3 gets 0.
            notificationsPages = limit / itemsPerPage + 1;
            notificationPageRemain = limit - (itemsPerPage) * (notificationsPages - 1);
            for (int i = 1; i <= notificationsPages; i++)
            {
                NotificationData[] notifications;
                // Pages that are not cached are skipped.
                if (Instance.notificationPages.TryGetValue(i, out notifications))
                {
                    if (i == notificationsPages)
                    {
                        for (int j = 0; j < notificationPageRemain; j++)
                        {
                            notifications[j].read = true;
                        }
                    }
                    else
                    {
                        for (int j = 0; j < itemsPerPage; j++)
                        {
                            notifications[j].read = true;
                        }
                    }
                }
            }
        }
        else
        {
            Debug.LogError(www.error);
        }
        // Runs on error too, so the indicator is hidden and three pages reloaded in every case.
        Instance.ActualizarGloboDeNotificaciones();
    }

    /// <summary>
    /// Requests page 1 only; CallbackUpdateNotifications merges it in front of the cached entries.
    /// </summary>
    static void UpdateNotifications()
    {
        Request.DoOnServer("api/v1/user/allNotifications/1",true, CallbackUpdateNotifications);
    }
    static void CallbackUpdateNotifications(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            SimpleJSON.JSONNode N = SimpleJSON.JSONNode.Parse(www.text);
            // Only count is refreshed from this response; itemsPerPage and unreadCount keep their
            // earlier values.
            NotificationData[] newNotifications = new NotificationData[N["itemsPerPage"].AsInt];
            for (int i = 0; i < N["notifications"].Count; i++)
            {
                newNotifications[i] = NotificationBuilder(N["notifications"][i]);
            }
            count = N["count"].AsInt;

            // current* walks the old cache and new* the pages being rebuilt; with 3 per page, one
            // cached page [A,B,C] and a fresh page [X,A,B], the result is [X,A,B] and C is
            // dropped, because at most cachePagesAmount pages of entries are kept.
            int currentPage = 1, currentNotificationIndex = 0, newPageIndex = 1, newNotificationIndex = 0;
            bool matchFound = false;
            Dictionary<int, NotificationData[]> newDictionary = new Dictionary<int, NotificationData[]>();
            NotificationData[] newNotificationPage = new NotificationData[itemsPerPage];
            // Stops after cachePagesAmount pages of entries, once the cached pages run out, or at
            // the first null cached slot. Page 1 must already be cached.
            for (int i = 1; (i <= cachePagesAmount * itemsPerPage) && (currentPage <= Instance.notificationPages.Count) && (Instance.notificationPages[currentPage][currentNotificationIndex]) != null; i++)
            {
                // Each rebuilt page gets its own array when its first slot is about to be filled.
                if (newNotificationIndex == 0)
                    newNotificationPage = new NotificationData[itemsPerPage];

                // Before the match, slot k of the page being built takes fresh entry k while the
                // old cursor stays on the first cached entry; the first fresh entry whose id
                // equals it marks where the old list begins.
                if (!matchFound)
                {//busca igual y agrega por el momento tambien
                    if (newNotifications[newNotificationIndex].id == Instance.notificationPages[currentPage][currentNotificationIndex].id)
                    {
                        matchFound = true;
                        newNotificationPage[newNotificationIndex] = Instance.notificationPages[currentPage][currentNotificationIndex];
                        currentNotificationIndex++;
                    }
                    else
                    {
                        newNotificationPage[newNotificationIndex] = newNotifications[newNotificationIndex];
                    }
                }
                else
                {
                    newNotificationPage[newNotificationIndex] = Instance.notificationPages[currentPage][currentNotificationIndex];
                    // The old cursor moves to the next slot, or at the last slot to the first slot
                    // of the next cached page.
                    if (currentNotificationIndex < itemsPerPage - 1)
                    {
                        currentNotificationIndex++;
                        // A null next slot means the cached list ends here, so the page built so
                        // far is stored now; the loop condition stops on that null.
                        if (Instance.notificationPages[currentPage][currentNotificationIndex] == null)
                        {
                            newDictionary.Add(newPageIndex, newNotificationPage);
                        }
                    }
                    else
                    {
                        currentNotificationIndex = 0;
                        currentPage++;
                    }
                }

                if (newNotificationIndex < itemsPerPage - 1)
                {
                    newNotificationIndex++;
                }
                else
                {
                    // Set, not added: a null slot above may have stored this page already.
                    newDictionary[newPageIndex] = newNotificationPage;
                    newNotificationIndex = 0;
                    newPageIndex++;
                }
            }
            // The rebuilt pages replace the whole cache, so pages outside the merged range are no
            // longer cached and are fetched again when read.
            Instance.notificationPages = newDictionary;

        }
        else
            Debug.LogError(www.error);
        // Set on error too, so Update and DoReload-driven waits are always released.
        ready = true;
        mustAnimateNotifications = false;
    }

    /// <summary>
    /// Posts the OneSignal id as a form field; the answer goes to CallbackStoreOneSignalID.
    /// </summary>
    static void StoreOneSignalID(string oneSignalId)
    {
        WWWForm form = new WWWForm();
        form.AddField("oneSignalId", oneSignalId);
        Request.DoOnServer("api/v1/user/onesignals",true, form, CallbackStoreOneSignalID);
    }
    static void CallbackStoreOneSignalID(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            SimpleJSON.JSONNode N = SimpleJSON.JSONNode.Parse(www.text);
            if (N["result"].Value == "OK")
            {//Todo bien
                Debug.Log("Todo bien. Llego el ID" + "\nTodo bien. Llego el ID" + "\nTodo bien. Llego el ID" + "\nTodo bien. Llego el ID" + "\nTodo bien. Llego el ID");
            }
        }
        else
        {
            Debug.Log("Todo mal. Error: " + www.error);
        }

        // Releases InitialLoad whatever the outcome, so the notification pages load even when the
        // id could not be stored.
        ready = true;
    }
    /// <summary>
    /// Registers the received and opened handlers, and has notifications that arrive while the app
    /// is in focus shown as system notifications.
    /// </summary>
    static void InitializeOneSignal()
    {
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
            .HandleNotificationReceived(HandleNotificationReceived)
            .HandleNotificationOpened(HandleNotificationOpened)
            .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.Notification)
            .EndInit();
    }

    /// <summary>
    /// Sends an analytics event carrying the payload title.
    /// </summary>
    static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        Debug.Log("El resultado de One Signal es: \n" + result + "\n\n\n\n\n\n");
        GoogleAnalyticsV4.instance.LogEvent("Push Notifications", "Push_Apertura", result.notification.payload.title.ToString(), 1);
    }
    static void HandleNotificationReceived(OSNotification notification)
    {
        // In the challenge, trade and notification scenes, that scene's data is reset; in
        // Notifications, ReLoad also reloads the scene after five seconds.
        if (SceneManager.GetActiveScene().name == "Desafios")
        {
            FindObjectOfType<DesafiosManager>().DoResetAndReload(true);
            Debug.Log("NOTIFICATION UPDATE: CLEARING DESAFIOS DATA");
        }
        else if (SceneManager.GetActiveScene().name == "Intercambios")
        {
            FindObjectOfType<IntercambiosManager>().DoResetAndReload(true);
            Debug.Log("NOTIFICATION UPDATE: CLEARING INTERCAMBIOS DATA");
        }
        else if (SceneManager.GetActiveScene().name == "Notifications")
        {
            ReLoad();
            Debug.Log("NOTIFICATION UPDATE: CLEARING NOTIFICATION DATA");
        }

        // In every scene the payload body and extra data go to UpdateManager, and the indicator is
        // hidden and three pages reloaded.
        UpdateManager.Instance.StartUpdate(notification.payload.body, notification.payload.additionalData);
        Instance.ActualizarGloboDeNotificaciones();
        GoogleAnalyticsV4.instance.LogEvent("Push Notifications", "Push_Ingreso", notification.payload.title.ToString(), 1);
    }

    static void RequestOneSignalIdFromUser()
    {
        OneSignal.IdsAvailable(RequestOneSignalIdFromUserCallback);
    }

    /// <summary>
    /// Only the OneSignal user id is stored; the push token is not used.
    /// </summary>
    static void RequestOneSignalIdFromUserCallback(string userID, string pushToken)
    {
       StoreOneSignalID(userID);
    }
}
