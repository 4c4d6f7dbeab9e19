/*
 * Wraps the external ad SDK in a persistent singleton component and relays its callbacks. Start
 * sets this object's name as the SDK listener, then initialises and logs in, in that order.
 * Rewarded video is a two-step flow: ShowRewardedVideo stores the caller's callback and requests a
 * load, VideoAdsLoadSuccess then plays the video, and VideoAdsCallBack runs the stored callback.
 * ShowInterstitial loads and shows in one call.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using com.apptutti.ad;

public class AdProxy : MonoBehaviour
{
	public delegate void AdCallback();

	static string UNKNOWN_PLACE = "unknown place";
	static AdProxy _instance = null;
	AdCallback lastCallback = null;
	string lastCallPlace = null;
	bool isPaused = false;

	public static AdProxy Instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake()
	{
		if(_instance != null)
		{
			Destroy(_instance);
		}

		DontDestroyOnLoad (this);

		_instance = this;
	}

	// Use this for initialization
	void Start () 
	{

		// The listener is registered by this object's name, so renaming the object changes which
		// object the SDK is told to call.
		APPTUTTiAds.getInstance().setListener(transform.name);

		APPTUTTiAds.getInstance().init();

		APPTUTTiAds.getInstance().login();

	}
	
	public void  PrepareInterstial()
	{
	}

	public  void  ShowInterstitial(string callPlace) 
	{
		lastCallPlace = string.IsNullOrEmpty(callPlace) ? UNKNOWN_PLACE : callPlace;

		APPTUTTiAds.getInstance().loadInterstitialAds();

		APPTUTTiAds.getInstance().interstitialAds();
	}

	//==========================Video===========================
	//当调用VideoAdsSuccess()方法时，会回调此方法
	public void VideoAdsCallBack()
	{
		Debug.Log("Rewarded video was successfully watched");

		if (lastCallback != null)
		{
			lastCallback();
		}
	}

	public void ShowRewardedVideo(string callPlace, bool forseAd = false, AdCallback callback = null) 
	{
		lastCallPlace = string.IsNullOrEmpty(callPlace) ? UNKNOWN_PLACE : callPlace;

		// This is overwritten on every call, so only the latest request's callback runs. A null
		// callback means success is only logged.
		lastCallback = callback;

		APPTUTTiAds.getInstance().loadVideoAds(VideoSDKType.SDK_TYPE_MDOTM);
	}
	//当调用loadVideoAds()方法时，有缓存时会回调此方法
	public void VideoAdsLoadSuccess()
	{
		APPTUTTiAds.getInstance().videoAds();
	}

	//===============================================

	public void DisableADBbutton()
	{
		Debug.LogWarning("DisableADBbutton");
	}

	void OnApplicationPause(bool isPaused)
	{
		this.isPaused = isPaused;
	}

	void OnDestroy()
	{
		StopAllCoroutines();
	}

	public void ExitWindows()
	{
		UIViewManager.Instance.PrepareConfirmView(true, Loc.Get("CONFIRM_QUIT"), () =>
			{
				Application.Quit();
			}, false, null, null);
		UIViewManager.Instance.ShowScreen(ScreenType.Confirm);
	}
}
