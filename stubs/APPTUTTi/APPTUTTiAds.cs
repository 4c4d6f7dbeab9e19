// Stand-in for the APPTUTTi ads SDK (com.apptutti.ad): reports ads as shown through the SDK's messages to the listener GameObject.
using StandIns;
using UnityEngine;

namespace com.apptutti.ad
{
    /// <summary>Stand-in for the SDK's video networks.</summary>
    public enum VideoSDKType
    {
        SDK_TYPE_MDOTM
    }

    /// <summary>
    /// Stand-in for the APPTUTTi ads SDK. Like the SDK, it answers by sending messages to the
    /// methods of the GameObject named in setListener, on a later frame: a video always loads
    /// (VideoAdsLoadSuccess) and a shown video counts as watched (VideoAdsCallBack); exit asks the
    /// game to confirm (ExitWindows). Interstitials are only logged.
    /// </summary>
    public class APPTUTTiAds
    {
        private static APPTUTTiAds s_Instance;
        private string m_Listener;

        public static APPTUTTiAds getInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new APPTUTTiAds();
            }
            return s_Instance;
        }

        /// <summary>Names the GameObject whose methods receive the SDK's messages.</summary>
        public void setListener(string gameObjectName)
        {
            m_Listener = gameObjectName;
        }

        public void init()
        {
            Debug.Log("Ads stand-in: init");
        }

        public void login()
        {
            Debug.Log("Ads stand-in: login");
        }

        public void loadInterstitialAds()
        {
            Debug.Log("Ads stand-in: interstitial loaded");
        }

        public void interstitialAds()
        {
            Debug.Log("Ads stand-in: interstitial shown");
        }

        public void loadVideoAds(VideoSDKType type)
        {
            Debug.Log("Ads stand-in: video loaded (" + type + ")");
            Send("VideoAdsLoadSuccess");
        }

        public void videoAds()
        {
            Debug.Log("Ads stand-in: video shown and watched");
            Send("VideoAdsCallBack");
        }

        public void exit()
        {
            Send("ExitWindows");
        }

        private void Send(string method)
        {
            string listener = m_Listener;
            Later.Run(() =>
            {
                GameObject go = GameObject.Find(listener);
                if (go != null)
                {
                    go.SendMessage(method);
                }
            });
        }
    }
}
