using UnityEngine;

/// <summary>
/// Holds the game's screens for the scripts that reach them.
/// </summary>
public class MonkeyUIController : MonoBehaviour
{
    public static MonkeyUIController instance;

    public GameUIController gameUIController;
    public StartRoundUIController startRoundUIController;
    public GameObject previewRopePrefab;

    void Awake()
    {
        instance = this;
    }

    public void SetCoinsText(string coins)
    {
        gameUIController.coinText.text = coins;
    }
}
