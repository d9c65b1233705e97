/*
 * Keeps one shared popup panel and exposes static methods that fill its description and button
 * labels, rewire its buttons and show it. Either one Okay button or a Yes/No pair is shown, and
 * only the coin variant shows the coin reward line. The static methods use the instance and the
 * button Text references cached in Start, so they work only after the first popup's Start has run.
 */
using UnityEngine.UI;
using System;
using UnityEngine;
using UnityEngine.Events;

public class UIPopup : MonoBehaviour
{
    public Button OkayButton;
    private Text okayText;

    public Button LeftButton;
    private Text leftText;

    public Button RightButton;
    private Text rightText;

    private static UIPopup instance = null;
    public GameObject panel;
    public Text Description;
    /// <summary>
    /// Coin reward shown beside the description; only the coin-rewarded popup shows it.
    /// </summary>
    public Text CoinText;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // A duplicate removes only its UIPopup component, and static calls keep using the
            // first instance.
            Destroy(this);
        }
    }

    void Start()
    {
        leftText = LeftButton.GetComponentInChildren<Text>();
        rightText = RightButton.GetComponentInChildren<Text>();
        okayText = OkayButton.GetComponentInChildren<Text>();
    }

    public static void DisplayTextSingleButton(string description, string buttonText = "Okay", System.Action buttonCallback = null)
    {
        instance.Description.text = description;
        instance.CoinText.gameObject.SetActive(false);
        instance.okayText.text = buttonText;
        // Clearing every button's listeners stops callbacks from an earlier popup firing. Close is
        // added before the caller's callback, so a callback that opens another popup does not get
        // hidden straight after.
        instance.OkayButton.onClick.RemoveAllListeners();
        instance.LeftButton.onClick.RemoveAllListeners();
        instance.RightButton.onClick.RemoveAllListeners();
        instance.OkayButton.onClick.AddListener(Close);
        if (buttonCallback != null) instance.OkayButton.onClick.AddListener(() => buttonCallback());
        instance.OkayButton.gameObject.SetActive(true);
        instance.LeftButton.gameObject.SetActive(false);
        instance.RightButton.gameObject.SetActive(false);
        instance.panel.SetActive(true);
        // Marking the text dirty and forcing a canvas update lays out the new description at once.
        instance.Description.SetAllDirty();
        Canvas.ForceUpdateCanvases();
    }

    public static void DisplayCoinRewardedTextOptions(string description, string coinText, string leftButtonText = "Yes", string rightButtonText = "No", System.Action leftButtonCallback = null, System.Action rightButtonCallback = null)
    {
        // DisplayTextOptions hides CoinText, so the coin text is set and shown only after that
        // call.
        DisplayTextOptions(description, leftButtonCallback, rightButtonCallback, leftButtonText, rightButtonText);
        instance.CoinText.text = coinText;
        instance.CoinText.gameObject.SetActive(true);
    }

    public static void Close()
    {
        instance.panel.SetActive(false);
    }

    public static void DisplayTextOptions(string description, string leftButtonText, string rightButtonText)
    {
        // With no callbacks, both buttons just close the panel.
        DisplayTextOptions(description, null, null, leftButtonText, rightButtonText);
    }

    public static void DisplayTextOptions(string description, System.Action leftButtonCallback = null, System.Action rightButtonCallback = null, string leftButtonText = "Yes", string rightButtonText = "No")
    {
        instance.Description.text = description;
        instance.CoinText.gameObject.SetActive(false);
        instance.leftText.text = leftButtonText;
        instance.LeftButton.onClick.RemoveAllListeners();
        instance.LeftButton.onClick.AddListener(Close);
        if (leftButtonCallback != null) instance.LeftButton.onClick.AddListener(() => leftButtonCallback());
        instance.rightText.text = rightButtonText;
        instance.RightButton.onClick.RemoveAllListeners();
        instance.RightButton.onClick.AddListener(Close);
        if (rightButtonCallback != null) instance.RightButton.onClick.AddListener(() => rightButtonCallback());
        instance.LeftButton.gameObject.SetActive(true);
        instance.RightButton.gameObject.SetActive(true);
        instance.OkayButton.gameObject.SetActive(false);
        instance.panel.SetActive(true);
    }
}
