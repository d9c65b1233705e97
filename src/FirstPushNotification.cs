using UnityEngine;

/// <summary>
/// The first-time popup that asks to turn notifications on.
/// </summary>
public class FirstPushNotification : MonoBehaviour
{
    void Start()
    {
        if (PlayerPrefs.GetInt("HasAcceptedNotiPopup", 0) == 1)
        {
            gameObject.SetActive(false);
        }
    }

    public void Accept()
    {
        PlayerPrefs.SetInt("HasAcceptedNotiPopup", 1);
        PlayerPrefs.Save();
        NotificationManager.Init();
        gameObject.SetActive(false);
    }
}
