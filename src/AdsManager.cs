/*
 * Wraps Unity Ads. Start initialises the service and begins polling readiness, ShowAds and
 * ShowRewardedAd play videos under per-session caps kept in counters, and a fully watched rewarded
 * video raises AdsFinished so subscribers can grant the reward.
 */
using UnityEngine;

using System;
using UnityEngine.Advertisements;


public class AdsManager : MonoBehaviour {

    public  bool                adsReady;

    bool                        unityAdsReady;

    public  bool                admobReady;

    int                         countUAdsReward;
    int                         countAdMobReward;

    public static AdsManager    instance;

    int countRewardAds;
    int countAds;

    /// <summary>
    /// Starts with an empty handler so RewardedFinished can raise it even with no subscribers.
    /// </summary>
    public event Action AdsFinished = () => { };

    // Use this for initialization
    void Start () {
        instance = this;

        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");

        GetReady();
    }

    public  void ShowAds () {
        // Regular ads stop once 3 rewarded or 4 regular ads have been shown, since these counters
        // only increase in this class.
        if(countRewardAds < 3 && countAds < 4 && Advertisement.IsReady()) {
            Advertisement.Show();
            countAds++;
        }
    }

    public void ShowRewardedAd () {
        if(countUAdsReward < 6 && Advertisement.IsReady("rewardedVideo"))
        {
            ShowRewardedUnityAd();
        }
    }

    void ShowRewardedAdMob() {
        countAdMobReward ++;
        countRewardAds ++;
    }

    void ShowRewardedUnityAd()
    {
        
        if (Advertisement.IsReady("rewardedVideo"))
        {
            countUAdsReward++;
            countRewardAds++;
            var options = new ShowOptions { resultCallback = HandleShowResultUnityAdsM };
            Advertisement.Show("rewardedVideo", options);
        }
    }
    
    /// <summary>
    /// Only a finished video raises AdsFinished, so skipped or failed ones give no reward.
    /// </summary>
    void HandleShowResultUnityAdsM(ShowResult result) {
        switch (result) {
        case ShowResult.Finished:
            Debug.Log("The ad was successfully shown.");
            RewardedFinished();
            break;
        case ShowResult.Skipped:
            Debug.Log("The ad was skipped before reaching the end.");
            break;
        case ShowResult.Failed:
            Debug.LogError("The ad failed to be shown.");
            break;
        }
    }

    void GetReady () {
        unityAdsReady = Advertisement.IsReady("rewardedVideo");

        // && binds before ||, so AdMob readiness alone sets adsReady even after the Unity rewarded
        // cap of 6.
        if(unityAdsReady && countUAdsReward < 6 || admobReady) {
            adsReady = true;
        } else {
            adsReady = false;
        }

        // Reschedules itself, so adsReady is refreshed every half second.
        Invoke("GetReady", 0.5f);
    }

    public void RewardedFinished () {
        AdsFinished();
    }
}
