/*
 * Forwards game, ad, tutorial, session, level and purchase events to a list of analytics proxies.
 * A single instance is created on first access to Instance, and its constructor builds the proxy
 * list and initialises each proxy. Every tracking method then calls the matching proxy method on
 * each proxy in list order. TrackEvent also writes a green-coloured warning log line before
 * forwarding.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace rg
{
    public class GameAnalytics
    {
        /// <summary>
        /// Proxies that receive every call, in the order added; the list is filled once in the
        /// constructor and not changed afterwards in this class.
        /// </summary>
        private List<AbstractAnalyticProxy> analyticsLst;

        private static GameAnalytics _instance;

        /// <summary>
        /// Protected so outside code goes through Instance; the proxies are added here, then
        /// initialised in registration order.
        /// </summary>
        protected GameAnalytics()
        {
            analyticsLst = new List<AbstractAnalyticProxy>();
            analyticsLst.Add(new FBAnalyticsProxy());

            foreach (AbstractAnalyticProxy proxy in analyticsLst) 
            {
                proxy.Init();
            }
        }

        /// <summary>
        /// Created on first access; later accesses return the same object, so the proxies are
        /// initialised only once.
        /// </summary>
        public static GameAnalytics Instance {
            get 
            {
                if(_instance == null){
                    _instance = new GameAnalytics();
                }
                return _instance;
            }
        }
        /// <summary>
        /// Each proxy receives AdType.RewardedVideo together with the success and fully flags, both
        /// true by default.
        /// </summary>
        public void WatchedRewardedAd(string from, bool success = true, bool fully = true)
        {
            foreach (AbstractAnalyticProxy proxy in analyticsLst) 
            {
                proxy.RewardedAdWatched(AdType.RewardedVideo, success, fully);
            }
        }

        /// <summary>
        /// Same as the rewarded variant, but reports AdType.Interstitial.
        /// </summary>
        public void WatchedInterstitialAd(string from, bool success = true, bool fully = true)
        {
            foreach (AbstractAnalyticProxy proxy in analyticsLst) 
            {
                proxy.InterstitialAdWatched(AdType.Interstitial, success, fully);
            }
        }

        public void TrackRewardedAdStarted()
        {
            foreach (AbstractAnalyticProxy proxy in analyticsLst) 
            {
                proxy.RewardedAdStarted();
            }
        }

        public void TrackInterstitialAdStarted()
        {
            foreach (AbstractAnalyticProxy proxy in analyticsLst) 
            {
                proxy.InterstititalAdStarted();
            }
        }

        public void TrackTutorStart()
        {
            foreach (AbstractAnalyticProxy proxy in analyticsLst) 
            {
                proxy.StartTutorial();
            }
        }

        /// <summary>
        /// isSkipped is passed unchanged to each proxy's StopTutorial.
        /// </summary>
        public void TrackTutorFinish(bool isSkipped)
        {
            foreach (AbstractAnalyticProxy proxy in analyticsLst) 
            {
                proxy.StopTutorial(isSkipped);
            }
        }

        /// <summary>
        /// Example: param {level: 3, stars: 2} logs "level=3;stars=2" after the event name; an
        /// empty dictionary logs an empty list, and null logs the name only. The same param, null
        /// included, then goes to each proxy.
        /// </summary>
        public void TrackEvent(string eventName, Dictionary<string, object> param = null)
        {
            if(param == null)
                Debug.LogWarning("<color=green> ##GameAnalytics: EN: " + eventName + "</color>");
            else
                Debug.LogWarning("<color=green> ##GameAnalytics: EN: " + eventName + " param: " + string.Join(";", param.Select(x => x.Key + "=" + x.Value).ToArray()) + "</color>");

            foreach (AbstractAnalyticProxy proxy in analyticsLst) 
            {
                proxy.TrackEvent(eventName, param);
            }
        }

        public void TrackFirstLaunch()
        {
            foreach (AbstractAnalyticProxy proxy in analyticsLst) 
            {
                proxy.FirstLauch();
            }
        }

        public void UseBooster(EBoosterType type)
        {
            foreach (AbstractAnalyticProxy proxy in analyticsLst) 
            {
                proxy.UsedBooster(type);
            }
        }

        /// <summary>
        /// This class keeps no session state, so calling StartSession twice reaches each proxy
        /// twice.
        /// </summary>
        public void StartSession()
        {            
            foreach (AbstractAnalyticProxy proxy in analyticsLst) 
            {
                proxy.StartSession();
            }
        }

        internal void StopSession()
        {
            foreach (AbstractAnalyticProxy proxy in analyticsLst) 
            {
                proxy.StopSession();
            }
        }

        internal void StartLevel()
        {
            foreach (AbstractAnalyticProxy proxy in analyticsLst) 
            {
                proxy.StartLevel();
            }
        }

        /// <summary>
        /// win defaults to true, so a bare EndLevel() reports a won level.
        /// </summary>
        internal void EndLevel(bool win = true)
        {
            foreach (AbstractAnalyticProxy proxy in analyticsLst) 
            {
                proxy.EndLevel(win);
            }
        }

        public void TrackPurchase(Product purchasedProduct)
        {
            foreach (AbstractAnalyticProxy proxy in analyticsLst) 
            {
                proxy.PurchaseSuccess(purchasedProduct);
            }
        }

        /// <summary>
        /// The Unity IAP product and the failure reason are passed to each proxy unchanged.
        /// </summary>
        public void TrackPurchaseFail(Product purchasedProduct, PurchaseFailureReason failureReason)
        {
            foreach (AbstractAnalyticProxy proxy in analyticsLst) 
            {
                proxy.PurchaseFail(purchasedProduct, failureReason);
            }
        }

        public void TrackCurrentTutorialStep(TutorialStep step)
        {
            foreach (AbstractAnalyticProxy proxy in analyticsLst) 
            {
                proxy.CurrentTutorialStep(step);
            }            
        }
    }
}
