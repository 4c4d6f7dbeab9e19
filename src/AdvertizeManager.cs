/*
 * Keeps one persistent ad manager alive across scenes. The first instance registers itself and
 * subscribes to GameData's disabled-ad event. Any later copy destroys its own game object in Awake
 * or Start. The event handler routes to disableAds.
 */
using UnityEngine;

public class AdvertizeManager : MonoBehaviour
{
    private static AdvertizeManager instance = null;
    public static AdvertizeManager get()
    {
        return instance;
    }

    private string topBannerId = GameSettings.IOS_ADMOB_TOP_BANNER;

    GameData gdata;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            LogLog.Log("Kill ad manager from awake");
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            gdata = GameData.Get();
            // Only the surviving instance subscribes, so each kept manager registers the handler
            // once.
            gdata.OnDisabledAd += onDisableAdsEvent;
        }
    }

    void onDisableAdsEvent()
    {
        disableAds();
    }

    void Start()
    {
        if (instance != null && instance != this)
        {
            LogLog.Log("Kill ad manager from start");
            Destroy(this.gameObject);
        }
        else
        {
        }
    }

    void adViewDidLoadAd()
    {
        LogLog.Log("Ad view did load: ");
    }

    void adFailedToLoad()
    {
        LogLog.Log("Ad failed to load:");
    }

    public void disableAds()
    {
    }

    void OnLevelWasLoaded(int level)
    {
    }
}
