// Stand-in for the local-notification plug-in (LocalNotification): keeps the list of scheduled notifications.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stand-in for the device's local notifications: nothing is shown; Scheduled keeps every
/// notification sent and not cancelled, by id (a new one with the same id replaces the old).
/// </summary>
public class LocalNotification
{
    /// <summary>One scheduled notification.</summary>
    public class Notification
    {
        public DateTime FireTime;
        public string Title;
        public string Message;
    }

    /// <summary>The scheduled notifications by id.</summary>
    public static readonly SortedDictionary<int, Notification> Scheduled = new SortedDictionary<int, Notification>();

    public static void SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string channel)
    {
        Scheduled[id] = new Notification { FireTime = DateTime.Now + delay, Title = title, Message = message };
        Debug.Log("Local notification " + id + " scheduled in " + delay + ": " + title + " / " + message);
    }

    public static void CancelNotification(int id)
    {
        Scheduled.Remove(id);
    }

    /// <summary>Clears the notifications already shown (none here); scheduled ones stay.</summary>
    public static void ClearNotifications()
    {
    }
}
