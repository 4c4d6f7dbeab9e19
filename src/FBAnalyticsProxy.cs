/*
 * Implements the analytics interface by sending events through the Facebook SDK. Each ad-start
 * hook increments a per-type counter kept in GameData and always logs a shared generic event. It
 * also logs a numbered milestone event when the new count equals an entry of
 * Constants.kAdsWatchedAchieved. A purchase logs a one-time first-purchase event, guarded by a
 * GameData flag, and then logs the purchase with its price, currency and product id.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.Purchasing;

public class FBAnalyticsProxy : AbstractAnalyticProxy
{
    public FBAnalyticsProxy() { }

    static readonly string ADS_EVENT = "Ad started";

    public override void RewardedAdStarted()
    {
        GameData gameData = GameData.Get();

        gameData.rewardedWatchedCnt++;

        string baseEventLog = "Rewarded video was started";

        FB.LogAppEvent(ADS_EVENT);

        // Suppose the list held 1, 5 and 10 and the counter just reached 5. This would log the
        // shared event plus "Rewarded video was started 5", while a count of 6 logs only the
        // shared event. The return stops at the first match.
        foreach (int number in Constants.kAdsWatchedAchieved)
        {
            if (number == gameData.rewardedWatchedCnt)
            {
                string eventLog = baseEventLog + " " + number;
                FB.LogAppEvent(eventLog);
                return;
            }
        }
    }

    public override void CurrentTutorialStep(TutorialStep step)
    {
        string eventLog = "Tutor step: {0}";
        // The step's string form goes into the event name, so each distinct step produces its own
        // event name.
        FB.LogAppEvent(string.Format(eventLog, step));
    }

    public override void EndLevel(bool won = true)
    {
    }

    public override void FirstLauch()
    {
        FB.LogAppEvent("First Launch");
    }

    public override void InterstititalAdStarted()
    {
        GameData gameData = GameData.Get();

        gameData.interstitialsWatchedCnt++;

        string baseEventLog = "Interstitial was started";

        FB.LogAppEvent(ADS_EVENT);

        foreach (int number in Constants.kAdsWatchedAchieved)
        {
            if (number == gameData.interstitialsWatchedCnt)
            {
                string eventLog = baseEventLog + " " + number;
                FB.LogAppEvent(eventLog);
                return;
            }
        }
    }

    public override void InterstitialAdWatched(AdType type, bool success, bool fully)
    {
    }

    public override void PurchaseFail(Product purchasedProduct, PurchaseFailureReason failureReason)
    {
    }

    public override void PurchaseSuccess(Product purchasedProduct)
    {
        if (!GameData.Get().isPurchasedSomething)
        {
            GameData.Get().isPurchasedSomething = true;
            FB.LogAppEvent("First purchase");
        }

        Dictionary<string, object> ev_params = new Dictionary<string, object>();
        ev_params["mygame_packagename"] = purchasedProduct.definition.id;

        // The localized price is converted to float for the SDK, and the product id travels in the
        // parameter dictionary under a custom key.
        FB.LogPurchase(System.Convert.ToSingle(purchasedProduct.metadata.localizedPrice), purchasedProduct.metadata.isoCurrencyCode, ev_params);
    }

    public override void RewardedAdWatched(AdType type, bool success, bool fully)
    {
    }

    public override void StartLevel()
    {
    }

    public override void StartSession()
    {
    }

    public override void StartTutorial()
    {
        FB.LogAppEvent("Tutorial was started");
    }

    public override void StopSession()
    {
    }

    public override void StopTutorial(bool isSkipped)
    {
        string eventLog = isSkipped ? "Tutorial was skipped" : "Tutorial was finished";
        FB.LogAppEvent(eventLog);
    }

    public override void TrackEvent(string eventName, Dictionary<string, object> param = null)
    {
        // The parameters pass straight through, even when null, and the value-to-sum argument is
        // left null.
        FB.LogAppEvent(eventName, null, param);
    }

    public override void UsedBooster(EBoosterType type)
    {
    }
}
