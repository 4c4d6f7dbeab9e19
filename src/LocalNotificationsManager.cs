/*
 * Schedules and clears local notifications around the app's pause, resume and quit events, keeping
 * the notification id counter in the saved game data. Every pause, resume or quit first cancels
 * ids from the stored counter down to zero and resets the counter. Going to the background or
 * quitting then schedules reminders for lives refilling or unlimited lives expiring, plus
 * come-back reminders. Each notification is moved out of the disallowed hours, sent with the
 * current counter as its id, and the counter is incremented and saved so a later clear can cancel
 * it.
 */
using UnityEngine;
using System;

public class LocalNotificationsManager: FlurryAnalyticsWrapper.MonoSingleton<LocalNotificationsManager>
{

	/// <summary>
	/// Term keys from which each come-back reminder picks its text at random.
	/// </summary>
	public static readonly string[] kComeBackMsgTerms = new string[]{"Push_Reminder_var1", "Push_Reminder_var2", "Push_Reminder_var3", "Push_Reminder_var4", "Push_Reminder_var5"};

	private bool justStarted;
	private System.Random generator;

	// Use this for initialization
	void Awake()
	{
		// Clears notifications left over from an earlier run and keeps this object alive across
		// scene loads.
		ClearAllNotifications();
		DontDestroyOnLoad(this);
	    generator = new System.Random();
	}
	
	void OnApplicationPause(bool paused)
	{
		Debug.Log("Paused: " + paused);
		if (paused) {
			if (justStarted) {
				Debug.Log("Just started");
				justStarted = false;
				ClearAllNotifications();
			} else {
				ClearAllNotifications();
				ScheduleRegularNotifications();
			}
		} else {
			ClearAllNotifications();
		}
	}
	
	void OnApplicationQuit() {
		ClearAllNotifications();
		ScheduleRegularNotifications();
	}
	
	private void ScheduleRegularNotifications()
	{
		try {
			// Unlimited lives take priority over the refill reminder, and the refill reminder is
			// scheduled only while lives are below the maximum. Come-back reminders are added in
			// every case. Exceptions are logged so they never escape the pause or quit callback.
			if (GameData.Get().PlayerLives.IsUserHasUnlimitedLives) {
				SheduleUnlimLivesNotifications();
			} else if (GameData.Get().PlayerLives.LivesCount < Constants.kMaximumConstantLivesCount) {
					ScheduleNotificationAfter(GetLifeRefillDelay(), Loc.Get("ELEMENTIX"), Loc.Get("LIVES_RESTORED"), false);
			} 
			SheduleComeBackNotifications();
		} catch (Exception e) {
			Debug.LogWarning("ScheduleRegularNotifications failed due: " + e);
		}
	}

	private void SheduleUnlimLivesNotifications()
	{
		// Schedules one reminder per threshold, fired that many seconds before expiry, and skips
		// thresholds already passed. For example, 3600 s left and a threshold of 600 give a
		// notification in 3000 s. These calls pass true, so a reminder falling in disallowed hours
		// is dropped rather than moved.
		for (int i = 0; i < Constants.kPushUnlimLivesTimeLeft.Length; ++i) {
			if (GameData.Get().PlayerLives.TimeUnlimitedLivesLeft > Constants.kPushUnlimLivesTimeLeft[i]) {
				ScheduleNotificationAfter(
					GameData.Get().PlayerLives.TimeUnlimitedLivesLeft - Constants.kPushUnlimLivesTimeLeft[i], 
					Loc.Get("ELEMENTIX"), Loc.Get("UNLIM_LIVES_EXPIRES_IN"), true);
			} 
		}
	}

	void SheduleComeBackNotifications()
	{
		var now = DateTime.Now;
		for (int i = 0; i < Constants.kComeBackMinutes.Length; ++i) {
			// Offsets are counted from the first launch, not from now. For example, a 30-minute
			// entry with 10 minutes since first launch gives a delay of 1800 and a notification in
			// 1800 - 600 = 1200 s. Entries already in the past are skipped, and the day loop below
			// works the same way.
			int delay = Constants.kComeBackMinutes[i] * 60;
			if ((now - GameData.Get().firstLaunchDate).TotalSeconds < delay) {
				ScheduleNotificationAfter(
					delay - (now - GameData.Get().firstLaunchDate).TotalSeconds,
					Loc.Get("ELEMENTIX"), Loc.Get(GetRandomComeBackMsg()), false);
			}
		}
		for (int i = 0; i < Constants.kComeBackDays.Length; ++i) {
			int delay = Constants.kComeBackDays[i] * 24 * 60 * 60;
			if ((now - GameData.Get().firstLaunchDate).TotalSeconds < delay) {
				ScheduleNotificationAfter(
					delay - (now - GameData.Get().firstLaunchDate).TotalSeconds, 
					Loc.Get("ELEMENTIX"), Loc.Get(GetRandomComeBackMsg()), false);
			}
		}
		
	}

	private string GetRandomComeBackMsg()
	{
		// Next(n) returns 0 to n - 1, so any term in the array can be picked.
		var index = generator.Next(kComeBackMsgTerms.Length);
		var randomTerm = kComeBackMsgTerms[index];
		return randomTerm;
	}
	
	void ScheduleNotificationAfter(double seconds, string header, string message, bool forgetAboutAbortedPush)
	{
		// A time outside the allowed hours is either dropped or pushed forward into the window by
		// GetAllowedDeltaTime.
		if (!IsAllowedTime(seconds)) {
			if (forgetAboutAbortedPush) return;
			seconds += GetAllowedDeltaTime(seconds);
		}
		Debug.LogWarning(header + " " + message + " " + DateTime.Now.AddSeconds(seconds));
		if (string.IsNullOrEmpty(header)) {
			Debug.LogWarning(header + " is null or empty! No notifications will be sent."); return;
		}
		if (string.IsNullOrEmpty(message)) {
			Debug.LogWarning(message + " is null or empty! No notifications will be sent."); return;
		}
	    // The delay is truncated to whole seconds. The notification id is the current counter,
	    // which ClearAllNotifications later walks down to zero.
	    LocalNotification.SendNotification(GameData.Get().LastLocalNotificationId, new TimeSpan(0, 0, (int)seconds), header, 
		        message, new Color32(0xff, 0xff, 0xff, 0xff), true, true, true, "app_icon", null, "default");
		GameData.Get().LastLocalNotificationId++;
		GameData.Get().Save();
	}
	
	void ClearAllNotifications()
	{
		try {
			LocalNotification.ClearNotifications();
			// Cancels every id from the stored counter down to 0 inclusive, then restarts
			// numbering at 0.
			for (int i = GameData.Get().LastLocalNotificationId; i >= 0; i--)
				LocalNotification.CancelNotification(i);
			
			GameData.Get().LastLocalNotificationId = 0;
			GameData.Get().Save();
			Debug.LogWarning("ClearAllNotifications.");
		} catch (Exception e) {
			Debug.LogWarning("ClearAllNotifications failed due: " + e);
		}
	}
	
	private int GetLifeRefillDelay()
	{
		// The refill time per life is multiplied by the number of missing lives. For example, with
		// a maximum of 5, 2 lives left and 1800 per life, the delay is 3 * 1800 = 5400.
		return RemoteConfig.Instance.LifeRefillTime * (Constants.kMaximumConstantLivesCount - GameData.Get().PlayerLives.LivesCount);
	}

	private bool IsAllowedTime(double delay)
	{
		var dateTime = DateTime.Now.AddSeconds(delay);
		// Allowed when the target hour falls in [lower limit, upper limit).
		return dateTime.Hour >= Constants.kPushLowerHourLimit && dateTime.Hour < Constants.kPushHigherHourLimit;
	}
	
	private double GetAllowedDeltaTime(double delay)
	{
		var dateTime = DateTime.Now.AddSeconds(delay);
		// Before the window, this adds lower - hour + 1 hours. At or after the upper limit, it
		// adds hoursInDay - hour + lower + 1. For example, with limits 9 and 21 and a 24-hour day,
		// 07:30 moves to 10:30 and 22:15 moves to 10:15 the next day. Minutes are kept.
		var newDateTime = dateTime.AddHours(dateTime.Hour < Constants.kPushLowerHourLimit ? Constants.kPushLowerHourLimit - dateTime.Hour + 1 : (dateTime.Hour >= Constants.kPushHigherHourLimit) ? Constants.kHoursInDay - dateTime.Hour + Constants.kPushLowerHourLimit + 1 : 0);
		var ts = newDateTime - dateTime;
		return ts.TotalSeconds;
	}
}
