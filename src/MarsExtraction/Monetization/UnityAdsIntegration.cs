/*
 * Shows Unity Ads videos on the menu scene and offers a rewarded video whose outcome is broadcast
 * through Messenger. Awake removes the component when ads are switched off, when the scene is not
 * "Menu", or when the no-ads flag is stored in PlayerPrefs; UnlockAds writes that flag and removes
 * a live instance. Start uses the static s_canShow so that a normal ad plays from the second menu
 * load onward. Both show methods poll each frame until their placement is ready.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections;

namespace MarsExtraction.Monetization
{
    public sealed class UnityAdsIntegration: MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// PlayerPrefs key for the no-ads flag; any stored value above 0 counts as ads removed.
        /// </summary>
        const string c_AdsStatusKey = "me.monetization.noads"; 

        #endregion Constants

        #region Fields

        [SerializeField]
        [Header("Ads Settings")]
        public bool m_adsEnabled;
        [SerializeField]
        public bool m_forceAdsStart;

        /// <summary>
        /// Static so it lasts across scene loads. The first Start only arms it, so no ad is shown
        /// on the first menu load unless m_forceAdsStart is set.
        /// </summary>
        private static bool s_canShow = false;

        #endregion Fields

        #region Events

        public EventHandler<EventArgs> RewardedAdResult;

        #endregion Events

        #region MonoBehaviour

        void Awake()
        {
            if (!m_adsEnabled || LevelManager.GetLevelName() != "Menu")
            {
                // Destroy(this) removes only this component, not its GameObject.
                Destroy(this);
            }

            bool unlocked = PlayerPrefs.GetInt(c_AdsStatusKey, 0) > 0;

            if(unlocked)
            {
                Destroy(this);
            }
        }

        void Start()
        {
            // m_forceAdsStart shows the ad on the first load too.
            if (!s_canShow)
            {
                s_canShow = true;
                if (!m_forceAdsStart) return;
            }

            if (m_forceAdsStart || s_canShow)
            {
                ShowAd();
            }
        }

        #endregion MonoBehaviour

        #region Methods

        public void ShowAd()
        {
            // Nothing is requested while Cardboard mode is on; the same check guards the rewarded
            // video.
            if (!GamePrefs.settings.CardboardEnabled)
            {
                StartCoroutine(ShowAdWhenReady());
            }
        }

        public void ShowRewardedAd()
        {
            if (!GamePrefs.settings.CardboardEnabled)
            {
                StartCoroutine(ShowRewardedAdWhenReady());
            }
        }

        IEnumerator ShowAdWhenReady()
        {
            // Polls once per frame until the default placement reports ready.
            while (!Advertisement.IsReady())
            {
                yield return null;
            }

            Advertisement.Show();
        }

        IEnumerator ShowRewardedAdWhenReady()
        {
            while (!Advertisement.IsReady("rewardedVideo"))
            {
                yield return null;
            }

            var options = new ShowOptions();
            options.resultCallback = OnRewardedShowResult;

            Advertisement.Show("rewardedVideo", options);
        }

        void OnRewardedShowResult(ShowResult result)
        {
            // The ShowResult is sent as the text of its integer value under "me.ads.done", so
            // listeners have to parse it back.
            Messenger.Notify("me.ads.done", ((int)result).ToString());
        }

        internal static void UnlockAds()
        {
            // Once the flag is written, every later Awake destroys the component; the current
            // instance, if one exists, is removed here.
            PlayerPrefs.SetInt(c_AdsStatusKey, 1);

            UnityAdsIntegration unityAds = FindObjectOfType<UnityAdsIntegration>();

            if(unityAds != null)
            {
                Destroy(unityAds);
            }
        }

        #endregion Methods
    }
}
