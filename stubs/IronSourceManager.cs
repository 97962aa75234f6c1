/* Stands in for the IronSource ads plugin (banner, interstitial, rewarded video): each request prints one [ads] line. */
using System;
using UnityEngine;

public static class IronSourceManager
{
    static bool _ready;                 // rewarded video: ready once Init has run
    static Action<bool> _onClosed;      // gets true for a completed view

    public static void Init(bool debug) { _ready = true; Host.Print("[ads] Init"); }
    public static void LoadBanner(IronSourceBannerPosition position) { Host.Print("[ads] LoadBanner " + position); }
    public static void ShowBanner() { Host.Print("[ads] ShowBanner"); }
    public static void HideBanner() { Host.Print("[ads] HideBanner"); }
    public static void LoadInterstitial() { Host.Print("[ads] LoadInterstitial"); }
    public static void ShowInterstitial() { Host.Print("[ads] ShowInterstitial"); }
    public static bool IsRewardedVideoReady() { return _ready; }
    public static void SetEventOnRewardedVideoClosed(Action<bool> onClosed) { _onClosed = onClosed; }

    public static void ShowRewardedVideo()
    {
        Host.Print("[ads] ShowRewardedVideo");
        if (_onClosed != null) _onClosed(true);
    }
}

public enum IronSourceBannerPosition { BOTTOM }
