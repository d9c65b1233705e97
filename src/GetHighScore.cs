using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gets Overall high score from persistent data and outputs to main menu UI
/// </summary>
public class GetHighScore : MonoBehaviour
{
    void OnEnable()
    {
        // Refreshed on each enable; shows 0 before any high score is saved.
        GetComponent<Text>().text = PlayerPrefs.GetInt("HighScore").ToString();
    }
}
