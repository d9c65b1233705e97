/*
 * Shows challenge progress as "current / total" on every listed Text, and SetTotalPlatforms stores
 * the total and shows zero. Reset and Rerty hand off to GameController.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class UIChallengeScoreUpdater : MonoBehaviour
{
    public static UIChallengeScoreUpdater inst = null;

    [SerializeField]
    private Text[] textObjects;

    private int totalPlatforms;

    void Awake()
    {
        // Only the first instance is kept in inst; later ones are not destroyed.
        if (!inst) inst = this;
    }

    public void SetTotalPlatforms(int val)
    {
        totalPlatforms = val;
        UpdateText("0");
    }

    public void UpdateText(string currentVal)
    {
        for (int i = 0; i < textObjects.Length; i++)
        {
            textObjects[i].text = currentVal + " / " + totalPlatforms.ToString();
        }
    }

    public void Reset()
    {
        GameController.instance.QuitChallengeMode();
    }

    public void Rerty()
    {
        GameController.instance.Die();
    }
}
