/*
 * Defines the analytics interface that every concrete proxy implements. It covers session,
 * tutorial, ad, booster, level and purchase hooks, plus a generic named event with an optional
 * parameter dictionary. Only Init has a shared body: it sets isInited once, so repeated calls do
 * nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public abstract class AbstractAnalyticProxy
{
    protected bool isInited = false;

    /// <summary>
    /// The guard lives only here, so an override that skips the base call leaves isInited false.
    /// </summary>
    public virtual void Init()
    {
        if (isInited)
        {
            return;
        }

        isInited = true;
    }

    public abstract void StartSession();
    public abstract void StopSession();
    public abstract void TrackEvent(string eventName, Dictionary<string, object> param = null);
    public abstract void FirstLauch();
    public abstract void StartTutorial();
    public abstract void StopTutorial(bool isSkipped);
    public abstract void RewardedAdStarted();
    public abstract void InterstititalAdStarted();
    public abstract void RewardedAdWatched(AdType type, bool success, bool fully);
    public abstract void InterstitialAdWatched(AdType type, bool success, bool fully);
    public abstract void UsedBooster(EBoosterType type);
    public abstract void StartLevel();
    public abstract void EndLevel(bool won = true);
    public abstract void PurchaseFail(Product purchasedProduct, PurchaseFailureReason failureReason);
    public abstract void PurchaseSuccess(Product purchasedProduct);
    public abstract void CurrentTutorialStep(TutorialStep step);
}
