// Stand-ins for the outside SDKs and services: the audio toolkit (AudioController: which sound
// ids play, the volumes), the ad network (AdManager: initialised, an interstitial always there,
// closed at once; the banner), device notifications, haptics, the native review prompt, the
// attribution SDK (Tenjin), and the app store behind IAPManager (prices from the catalog the host
// gives it; every purchase answers unpaid unless a test's own call makes it pay).
using System;
using System.Collections.Generic;

public static class AudioController
{
    public static HashSet<string> playing = new HashSet<string>();
    public static List<string> played = new List<string>();
    public static float globalVolume = 1f;
    public static Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

    public static void Play(string audioID) { playing.Add(audioID); played.Add(audioID); }
    public static void Stop(string audioID) { playing.Remove(audioID); }
    public static bool IsPlaying(string audioID) { return playing.Contains(audioID); }
    public static void SetGlobalVolume(float volume) { globalVolume = volume; }
    public static void SetCategoryVolume(string category, float volume) { categoryVolumes[category] = volume; }
}

public static class AdManager
{
    public static DateTime NextInterstitial;
    public static int interstitialsShown;
    public static bool bannerShown;

    public static bool HZInitialized() { return true; }
    public static bool InterstitialAdAvailable() { return true; }
    public static void ShowIntersitialAd(Action onClosed, Action onFailed) { interstitialsShown++; onClosed(); }
    public static void ShowBannerAd() { bannerShown = true; }
}

public static class NotificationManager
{
    public static bool initialised;
    public static int cancelled;
    public static void Init() { initialised = true; }
    public static void CancelAllNotifications() { cancelled++; }
}

public static class Haptics
{
    public static bool initialised;
    public static void Init() { initialised = true; }
}

public static class NativeReviewRequest
{
    public static void RequestReview() { }
}

public class BaseTenjin
{
    public int connects;
    public void Connect() { connects++; }
}

public static class Tenjin
{
    static Dictionary<string, BaseTenjin> instances = new Dictionary<string, BaseTenjin>();
    public static BaseTenjin getInstance(string apiKey)
    {
        if (!instances.ContainsKey(apiKey)) instances[apiKey] = new BaseTenjin();
        return instances[apiKey];
    }
}

public static class AppStore
{
    /// <summary>Price text of each product id, as the store's catalog gives it.</summary>
    public static Dictionary<string, string> catalog = new Dictionary<string, string>();
    /// <summary>Only a test's own call sets this; the store answers unpaid otherwise.</summary>
    public static bool pays;
    public static List<string> requests = new List<string>();

    public static void Purchase(string productID, Action<bool> result)
    {
        requests.Add(productID);
        result(pays && catalog.ContainsKey(productID));
    }
}
