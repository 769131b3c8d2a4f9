// Stand-ins for the ad and analytics plugins (AdsHandler, vg_interstitial, GoogleAnalyticsV4) and
// the rewarded-video service: they print what they are asked and show nothing.
using System;
using System.Collections;
using UnityEngine;

public class AdsHandler : MonoBehaviour
{
    public static AdsHandler Instance;

    void Awake() { Instance = this; }

    public void ShowBanner() => Console.WriteLine("ads: banner shown");
    public void HideBanner() => Console.WriteLine("ads: banner hidden");
    public void LoadAd() => Console.WriteLine("ads: interstitial loaded");
}

public class vg_interstitial : MonoBehaviour
{
    public IEnumerator loadbanner(int index)
    {
        Console.WriteLine("ads: other interstitial loaded (" + index + ")");
        yield return null;
    }
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;

    void Awake() { instance = this; }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) =>
        Console.WriteLine("analytics: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
}

/// <summary>Stand-in for the rewarded-video service: the video counts as watched to its end.</summary>
public static class RewardedVideo
{
    public static void Show(Action<bool> closed)
    {
        Console.WriteLine("ads: reward video shown");
        closed(true);
    }
}
