using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Handles the FPPUI logic as well as monetisation & skin unlock logic for said purchase.
/// </summary>
public class FPPUI : MonoBehaviour
{
    /// <summary>
    /// Unix seconds when the starter-bundle offer window began; 0 means it has not started.
    /// </summary>
    public static int FPPStartTime = 0;

    [SerializeField]
    private Button purchaseButton;
    /// <summary>
    /// Track when each purchase <see cref="OnEnable"/> and set the timer for the purchase window and listen for purchase events.
    /// </summary>
    void OnEnable()
    {
        // A missing key reads as 0, so only the first enable starts the timer and later enables
        // keep the saved start.
        FPPStartTime = PlayerPrefs.GetInt("FPPTime");
        if (FPPStartTime == 0)
        {
            FPPStartTime = (int)(DateTime.UtcNow - new System.DateTime(1970, 1, 1).ToUniversalTime()).TotalSeconds; //First time start get timestamp 
            UIHandler.FPPStartTime = FPPStartTime;
            PlayerPrefs.SetInt("FPPTime", FPPStartTime);
            PlayerPrefs.Save();
        }
        // Clearing first keeps repeated enables from stacking listeners, which would start several
        // purchases per tap.
        purchaseButton.onClick.RemoveAllListeners();
        purchaseButton.onClick.AddListener(() => { IAPManager.BuyProduct("cityropes_first_purchase_package", PurchaseSuccess, PurchaseFailed); });

        purchaseButton.GetComponentInChildren<Text>().text = IAPManager.GetCostText("cityropes_first_purchase_package");
    }
    /// <summary>
    /// Event handler for finalising purchase logic once a purchase succeeds.
    /// </summary>
    void PurchaseSuccess(string _productID)
    {
        
        SkinManager.UnlockChar("Avocado on Toast");
        SkinManager.UnlockChar("Croczilla and Royal Ape");
        SkinManager.UnlockChar("Coffee Cups");

        // Coins are granted only on the first success, but the skins are unlocked on every call.
        if (PlayerPrefs.GetInt("HasFPP") == 0)
        {
            GameController.instance.CoinParam += 3000;
            // The CoinParam setter adds any increase to this round's coins, so this takes the
            // bundle's 3000 back out of that tally.
            PlayerController.instance.coinsCollectedThisRound -= 3000;
        }

        // A nonzero value stops OnEnable from restarting the timer and blocks the round-based
        // offer popup in PreGameTasks.
        PlayerPrefs.SetInt("FPPTime", 1);
        PlayerPrefs.SetInt("noAds", 1);

        PlayerPrefs.SetInt("HasFPP", 1);

        SkinManager.SavePurchases();

        UIHandler.instance.FPP_SOR_Button.SetActive(false);
        PlayerPrefs.Save();

        UIPopup.DisplayTextSingleButton("Purchase successful!", "Okay", null);
    }
    /// <summary>
    /// Event handler for purchase faliure.
    /// </summary>
    void PurchaseFailed(string _productID)
    {
        UIPopup.DisplayTextSingleButton("Purchase Failed", "Okay", null);
    }
    /// <summary>
    /// Shows the FPP timer on the start of round UI
    /// </summary>
    public void NoThanks()
    {       
        MonkeyUIController.instance.startRoundUIController.fppTimer.SetActive(true);

    }
}
