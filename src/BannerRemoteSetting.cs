using UnityEngine;

/// <summary>
/// Whether the banner ad shows: on by remote setting, off once ads were removed.
/// </summary>
public class BannerRemoteSetting : MonoBehaviour
{
    public static BannerRemoteSetting instance;

    /// <summary>
    /// Space the layout keeps free for the banner.
    /// </summary>
    public GameObject bannerSpace;

    void Awake()
    {
        instance = this;
    }

    public bool BannerEnabled()
    {
        return RemoteSettings.GetBool("BannerEnabled", true) && PlayerPrefs.GetInt("noAds") != 1;
    }

    public void UpdateUI()
    {
        bannerSpace.SetActive(BannerEnabled());
    }
}
