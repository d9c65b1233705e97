using UnityEngine;

/// <summary>
/// Values tuned remotely, each read from RemoteSettings under its own name, with a default.
/// </summary>
public static class RemoteSync
{
    /// <summary>
    /// Round on which the first-purchase offer pops up.
    /// </summary>
    public static int FppRoundShown
    {
        get { return RemoteSettings.GetInt("FppRoundShown", 5); }
    }

    /// <summary>
    /// Hours the first-purchase offer stays open.
    /// </summary>
    public static int FppTimerDurationHours
    {
        get { return RemoteSettings.GetInt("FppTimerDurationHours", 24); }
    }

    /// <summary>
    /// Seconds between two interstitial ads.
    /// </summary>
    public static int InterstitialCooldown
    {
        get { return RemoteSettings.GetInt("InterstitialCooldown", 120); }
    }

    /// <summary>
    /// No interstitial in the first three rounds.
    /// </summary>
    public static bool ThreeDeathInterstital
    {
        get { return RemoteSettings.GetBool("ThreeDeathInterstital", true); }
    }

    /// <summary>
    /// The ad cooldown starts again on resume and on a settings update.
    /// </summary>
    public static bool ResumeResetCooldown
    {
        get { return RemoteSettings.GetBool("ResumeResetCooldown", true); }
    }
}
