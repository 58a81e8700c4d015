/*
 * Drives a notification button that shows a badge with the unread count, plays queued notification
 * messages one after another through an Animator, and starts the move to the notifications scene.
 * Messages arrive through SetNotificationsToShow and are appended to a list. A single
 * ShowNewNotificationReceived coroutine drains that list from the front, and the static
 * showingMessages flag keeps a second coroutine from starting while one runs. GoToNotifications
 * sets the static goingToNotifications flag, after which the Instance property returns null. Awake
 * must run before any of these calls because it creates the message list and fetches the Animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NotificationButtonController : MonoBehaviour
{
    public SignController notificationTextShower;                    //El cartel que irá arriba
    public SignController notificationCounterSign;                   //El ícono que indica cantidad de notificaciones no vistas
    public float secsBeforeShowNextMessage;                         //El tiempo que pasa entre que termina de mostrar una notificación y la siguiente

    /// <summary>
    /// Assigned in Awake, so the most recently awakened button is the one Instance hands out.
    /// </summary>
    private static NotificationButtonController instance;

    /// <summary>
    /// Returns null once a load of the notifications scene has begun, so every caller must
    /// null-check the result before using it.
    /// </summary>
    public static NotificationButtonController Instance
    {
        get
        {
            if (!goingToNotifications)
                return instance;
            return null;
        }
    }

    private InterfaceActions canvasInterfaceActions;
    private Animator myAnimator;

    //Para controladores
    private int notificationsAmount;
    private List<string> notificationsMessages;
    private static bool showingMessages;
    /// <summary>
    /// Both flags are static and outlive the instance; Awake resets them to false when a new button
    /// loads, so a stale true from a previous scene does not block this one.
    /// </summary>
    private static bool goingToNotifications;

    /// <summary>
    /// Last badge count handled by SetUnreadNewNotifications. It starts at -1 so that the first
    /// call with any positive count counts as an increase and can animate.
    /// </summary>
    private int oldNewNotificationsUnread = -1;

    /// <summary>
    /// Refreshes the badge from NotificationManager. When animar is true, it fires the StartButton
    /// trigger only if the unread count rose since the last call. Example: previous 2, now 3 fires
    /// it; previous 3, now 3 or 1 does not. At zero or below the badge is hidden, and the stored
    /// count becomes 0.
    /// </summary>
    public void SetUnreadNewNotifications(bool animar)
    {
        if (NotificationManager.NotificationsUnreadAmount() <= 0)
        {
            notificationsAmount = 0;
            notificationCounterSign.gameObject.SetActive(false);
            notificationCounterSign.SetText(notificationsAmount.ToString());
        }
        else
        {
            notificationsAmount = NotificationManager.NotificationsUnreadAmount();
            notificationCounterSign.gameObject.SetActive(true);
            notificationCounterSign.SetText(notificationsAmount.ToString());
        }

        if (animar && notificationsAmount > 0 && notificationsAmount > oldNewNotificationsUnread)
        {
            myAnimator.SetTrigger("StartButton");
        }
        // Saved after the comparison so the next call compares against this count.
        oldNewNotificationsUnread = notificationsAmount;
    }

    /// <summary>
    /// Se llama desde afuera (Los eventos Callback de las notificaciones)
    /// </summary>
    /// <param name="messages"></param>
    public void SetNotificationsToShow(List<string> messages)
    {
        // New messages can be appended while the coroutine runs, because its loop rechecks Count
        // on every pass and picks them up.
        notificationsMessages.AddRange(messages);

        //Actualizar el ícono
        notificationsAmount = NotificationManager.NotificationsUnreadAmount();
        if (notificationsAmount > 0)
        {
            notificationCounterSign.gameObject.SetActive(true);
            notificationCounterSign.SetText(notificationsAmount.ToString());
        }
        else
        {
            notificationCounterSign.gameObject.SetActive(false);
            notificationCounterSign.SetText(notificationsAmount.ToString());
        }

        // When a display coroutine is already running, it shows these messages too, so no second
        // one is started.
        if (!showingMessages)
        {
            StartCoroutine(ShowNewNotificationReceived());
        }
    }

    /// <summary>
    /// Se llama al hacerle click al botón de ir a notificaciones
    /// Si es que no se tocó y lo tocaste se carga la escena de notificaciones
    /// </summary>
    public void GoToNotifications()
    {
        if (!goingToNotifications)
        {
            StartCoroutine(LoadNotificationsScene());
        }
    }

    /// <summary>
    /// The first message opens the button and settles for 0.15 s. Each later message hides the text
    /// for 0.5 s, swaps it and shows it again. Every message then stays up for
    /// secsBeforeShowNextMessage, and once the list is empty the button closes and the flag is
    /// cleared.
    /// </summary>
    IEnumerator ShowNewNotificationReceived()
    {
        bool firstMessage = true;
        showingMessages = true;
        while (notificationsMessages.Count > 0)
        {
            if (firstMessage)
            {
                notificationTextShower.SetText(notificationsMessages[0]);
                myAnimator.Play("NotificationButtonOpen");
                yield return new WaitForSeconds(0.15f);
                firstMessage = false;
            }
            else
            {
                myAnimator.Play("NotificationHide");
                yield return new WaitForSeconds(0.5f);
                notificationTextShower.SetText(notificationsMessages[0]);
                myAnimator.Play("NotificationShow");
            }
            // Removing from the front keeps index 0 as the next message to show.
            notificationsMessages.RemoveAt(0);
            yield return new WaitForSeconds(secsBeforeShowNextMessage);
        }
        myAnimator.Play("NotificationButtonClose");
        showingMessages = false;
    }

    IEnumerator LoadNotificationsScene()
    {
        // Set before the one-second wait, so repeated clicks during the animation do not start a
        // second scene load.
        goingToNotifications = true;
        myAnimator.Play("GoToNotificationScene");
        yield return new WaitForSeconds(1);
        canvasInterfaceActions.DoLoadScene("Notifications");
    }

    #region MonoBehaviour
    private void Awake()
    {
        instance = this;
        canvasInterfaceActions = gameObject.GetComponentInParent<InterfaceActions>();
        myAnimator = gameObject.GetComponent<Animator>();
        // The list must exist before SetNotificationsToShow appends to it.
        notificationsMessages = new List<string>();
        notificationsAmount = 0;
        goingToNotifications = false;
        showingMessages = false;
    }
    #endregion
}
