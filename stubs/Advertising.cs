// Stand-in for the ad and analytics services that IntegrationManager calls: interstitials and
// banners show nothing, a rewarded video reports that it was watched to the end, and an event is
// printed with its parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Advertising
{
    public static class Ads
    {
        public static void ShowInterstitial() { }
        public static void HideBanner() { }
        public static void ShowRewardedVideo(Action<bool> onFinished) => onFinished(true);
    }

    public static class Analytics
    {
        public static void LogEvent(string eventName, Dictionary<string, object> parameters) =>
            Debug.Log("Event " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + ": " + p.Value)) + "}");
    }
}
