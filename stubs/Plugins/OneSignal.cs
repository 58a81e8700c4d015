// Stand-in for the OneSignal push notification SDK: the init builder, IdsAvailable, and the
// notification types the game reads. There is no push service here: the player and the tests
// deliver a push with OneSignal.DeliverPush, which calls the handlers the game registered.
using System;
using System.Collections.Generic;
using UnityEngine;

public class OneSignal
{
    public enum LOG_LEVEL
    {
        // The game names no level.
    }

    public enum OSInFocusDisplayOption
    {
        Notification
    }

    public delegate void NotificationReceived(OSNotification notification);
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    /// <summary>This device's stand-in OneSignal player id, handed to IdsAvailable's callback.</summary>
    public static readonly string PlayerId = Guid.NewGuid().ToString();

    static NotificationReceived receivedHandler;

    public class UnityBuilder
    {
        internal string appID;
        internal NotificationReceived received;
        internal NotificationOpened opened;
        internal OSInFocusDisplayOption displayOption;

        public UnityBuilder HandleNotificationReceived(NotificationReceived inNotificationReceivedDelegate)
        {
            received = inNotificationReceivedDelegate;
            return this;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            opened = inNotificationOpenedDelegate;
            return this;
        }

        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display)
        {
            displayOption = display;
            return this;
        }

        public void EndInit()
        {
            receivedHandler = received;
            Debug.Log("OneSignal: initialised for app " + appID + " (in focus: " + displayOption + ")");
        }
    }

    public static UnityBuilder StartInit(string appID)
    {
        UnityBuilder builder = new UnityBuilder();
        builder.appID = appID;
        return builder;
    }

    /// <summary>Hands this device's player id to the callback. There is no push token: no push
    /// service registration happens here.</summary>
    public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
    {
        inIdsAvailableDelegate(PlayerId, null);
    }

    /// <summary>Hook for the player and tests: a push arrives. The received handler that the game
    /// registered gets it. Before the game has initialised OneSignal the push calls nothing.</summary>
    public static void DeliverPush(string title, string body, Dictionary<string, object> additionalData)
    {
        OSNotification notification = new OSNotification();
        notification.payload = new OSNotificationPayload();
        notification.payload.title = title;
        notification.payload.body = body;
        notification.payload.additionalData = additionalData;
        Debug.Log("OneSignal: push \"" + title + "\": " + body);
        if (receivedHandler != null)
            receivedHandler(notification);
    }
}

public class OSNotificationPayload
{
    public string title;
    public string body;
    public Dictionary<string, object> additionalData;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}
