// Stand-in for the OneSignal push-notification SDK: logs the calls and keeps the tags and posted notifications.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Stand-in for OneSignal: there is no push service here, so it logs each call and keeps the tags
/// sent and the notifications posted (no notification ever arrives).
/// </summary>
public class OneSignal
{
    /// <summary>Handler of a received notification.</summary>
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    private static NotificationReceived s_Handler;

    /// <summary>The tags sent so far.</summary>
    public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();

    /// <summary>The notifications posted so far.</summary>
    public static readonly List<Dictionary<string, object>> Posted = new List<Dictionary<string, object>>();

    public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate)
    {
        s_Handler = inNotificationDelegate;
        Debug.Log("OneSignal stand-in: init " + appId);
    }

    public static void RegisterForPushNotifications()
    {
        Debug.Log("OneSignal stand-in: registered for push notifications");
    }

    public static void SendTags(IDictionary<string, string> tags)
    {
        foreach (KeyValuePair<string, string> tag in tags)
        {
            Tags[tag.Key] = tag.Value;
        }
        Debug.Log("OneSignal stand-in: tags " + string.Join(", ", tags.Select(t => t.Key + "=" + t.Value)));
    }

    public static void PostNotification(Dictionary<string, object> data)
    {
        Posted.Add(data);
        Debug.Log("OneSignal stand-in: notification posted");
    }
}
