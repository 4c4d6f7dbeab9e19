/*
 * Starts OneSignal push notifications once per run, guarded by the static finished_init flag, so
 * every instance's Start can call InitNotifications without repeating the setup. The
 * pushRegistered flag saved in GameData limits the registration request and tag upload to runs
 * where no registration has been recorded yet. Incoming notifications are only logged.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationManager : MonoBehaviour {

	public static bool finished_init = false;


	// Use this for initialization
	void Start () {
		NotificationManager.InitNotifications();
	}

	public static void InitNotifications()
	{
		// Is already init -> return
		if(NotificationManager.finished_init){
			return;
		}

		// Init them
		OneSignal.Init( GameSettings.PUSH_APP_ID, GameSettings.PUSH_APP_ID_ANDROID, NotificationManager.HandleNotification);

		// If didn't register before, asks now
		if (GameData.Get ().pushRegistered == false) {
			NotificationManager.RegisterNotifications();
		}

		// Finished init
		NotificationManager.finished_init = true;
	}

	private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
	{
		Debug.Log("ONE SIGNAL PUSH WAS COMPLETED!");
	}

	// Push them
	public static void PushNotification(Dictionary<string, object> data)
	{
		OneSignal.PostNotification(data);
	}

	public static void RegisterNotifications()
	{
		OneSignal.RegisterForPushNotifications();
		GameData.Get ().pushRegistered = true;
		GameData.Get ().Save ();

		// The tags carry the system language, the platform and three GameData values as strings,
		// taken at the moment of registration.
		OneSignal.SendTags(new Dictionary<string, string>() {
			{"lang", Application.systemLanguage.ToString()},
			{"model", Application.platform.ToString()},
			{"disabled_ad", GameData.Get().disabledAds.ToString()},
			{"levels_cleared", GameData.Get().levelsCleared.ToString()},
			{"time_played", GameData.Get().totalPlayedTime.ToString()}
		});
	}

}
