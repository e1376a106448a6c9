/*
 * Starts the OneSignal push SDK with appId and registers a handler for opened notifications. It
 * copies the device's subscription id to the user and tags the device with user name, group and
 * type. Update keeps copying the id every frame once it is known. Opening a notification whose
 * data asks for the Participate screen sends a non-host user there.
 */
using System.Collections.Generic;
using UnityEngine;

public class OneSignaleManager : MonoBehaviour
{
    public string appId = "YOUR_ONESIGNAL_APP_ID";
    /// <summary>
    /// Static, so the delegate is created once and reused by every instance.
    /// </summary>
    static OneSignal.NotificationOpened notificationOpenedHandler = null;

    public void Start()
    {
        var builder = OneSignal.StartInit(appId);

        if (notificationOpenedHandler == null)
        {
            notificationOpenedHandler = HandleNotificationOpened;
        }

        builder.HandleNotificationOpened(notificationOpenedHandler).EndInit();

        var status = OneSignal.GetPermissionSubscriptionState();
        // Read right after init, so the id may not be known yet; Update keeps setting it
        // afterwards.
        UserManager.instance.user.SetOneSignalId(status.subscriptionStatus.userId);
        SetTags();
    }

    private void Update()
    {
        var status = OneSignal.GetPermissionSubscriptionState();

        // A null id is skipped, so an id that is already known is not overwritten.
        if (status.subscriptionStatus.userId != null)
        {
            UserManager.instance.user.SetOneSignalId(status.subscriptionStatus.userId);
        }
    }

    public void SetTags()
    {
        OneSignal.SendTag("userName", UserManager.instance.user.userName);
        OneSignal.SendTag("userGroup", UserManager.instance.user.userGroupId);
        OneSignal.SendTag("userType", "client");
    }

    /// <summary>
    /// Acts only on "Participate" for a non-host. The ready flag is cleared, and
    /// HandleClickParticipate sets it again when the user joins.
    /// </summary>
    static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        OSNotificationPayload payload = result.notification.payload;
        Dictionary<string, object> additionalData = payload.additionalData;
        if (additionalData != null && additionalData.ContainsKey("openScreen"))
        {
            string openScreen = (string)additionalData["openScreen"];
            Debug.Log("openScreen: " + openScreen);

            if (openScreen == "Participate" && !UserManager.instance.user.host)
            {
                ScreenManager.instance.OpenParticipateScreen();
                UserManager.instance.user.SetReady(false);
            }
        }
    }
}
