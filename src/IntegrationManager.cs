using System.Collections.Generic;
using Advertising;
using UnityEngine;

public enum RewardType
{
    Gun,
    Cash,
    Gold
}

public enum RewardVideoResults
{
    Completed,
    Skipped
}

/// <summary>
/// The one door to the ad and analytics services, kept across scenes.
/// </summary>
public class IntegrationManager : MonoBehaviour
{
    public static IntegrationManager Instance;
    public delegate void RewardedVideoCallBack(RewardVideoResults result, RewardType type, int ammount);
    public event RewardedVideoCallBack OnRewardedVideoCallBack;
    // The game scene's canvas, which banners sit on.
    private GameObject canvas;

    void Awake()
    {
        // A second copy, made when the menu scene loads again, removes itself.
        if (Instance && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SetEventWithParam(string eventName, Dictionary<string, object> param)
    {
        Analytics.LogEvent(eventName, param);
    }

    public void OnHomeButton()
    {
        Ads.ShowInterstitial();
    }

    public void OnReplayButton()
    {
        Ads.ShowInterstitial();
    }

    public void OnGamePause()
    {
        Ads.ShowInterstitial();
    }

    public void OnGameFailed()
    {
        Ads.ShowInterstitial();
    }

    public void OnGameCompleted()
    {
        Ads.ShowInterstitial();
    }

    public void HideBanner()
    {
        Ads.HideBanner();
    }

    public void SetCanvas(GameObject _canvas)
    {
        canvas = _canvas;
    }

    /// <summary>
    /// Reports the video's end to OnRewardedVideoCallBack with the reward it was shown for.
    /// </summary>
    public void ShowRewardedVideo(RewardType type, int ammount)
    {
        Ads.ShowRewardedVideo(watched =>
        {
            if (OnRewardedVideoCallBack != null)
            {
                OnRewardedVideoCallBack(watched ? RewardVideoResults.Completed : RewardVideoResults.Skipped, type, ammount);
            }
        });
    }
}
