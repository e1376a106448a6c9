// Stand-in for the OneSignal push plugin (plain; only the members this project calls). There is no
// push service: EndInit makes a device id, SendTag keeps the tags, and the host delivers an opened
// notification with OpenNotification.
using System;
using System.Collections.Generic;

public static class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    // this is what StartInit gives back: it collects the handler until EndInit
    public class InitBuilder
    {
        private NotificationOpened opened;

        public InitBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            opened = handler;
            return this;
        }

        public void EndInit()
        {
            openedHandler = opened;
            if (userId == null)
            {
                userId = Guid.NewGuid().ToString();
            }
        }
    }

    private static NotificationOpened openedHandler;
    private static string userId;

    // this keeps the tags SendTag was given
    public static Dictionary<string, string> Tags { get; } = new Dictionary<string, string>();

    public static InitBuilder StartInit(string appId)
    {
        return new InitBuilder();
    }

    public static OSPermissionSubscriptionState GetPermissionSubscriptionState()
    {
        return new OSPermissionSubscriptionState { subscriptionStatus = new OSSubscriptionState { userId = userId } };
    }

    public static void SendTag(string key, string value)
    {
        Tags[key] = value;
    }

    // this is the host's part: the user opened a push carrying additionalData
    public static void OpenNotification(Dictionary<string, object> additionalData)
    {
        OSNotificationOpenedResult result = new OSNotificationOpenedResult
        {
            notification = new OSNotification { payload = new OSNotificationPayload { additionalData = additionalData } }
        };
        openedHandler?.Invoke(result);
    }

    // this forgets the handler, the id and the tags (between tests)
    public static void Reset()
    {
        openedHandler = null;
        userId = null;
        Tags.Clear();
    }
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
    public Dictionary<string, object> additionalData;
}

public class OSPermissionSubscriptionState
{
    public OSSubscriptionState subscriptionStatus;
}

public class OSSubscriptionState
{
    public string userId;
}
