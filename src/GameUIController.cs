using UnityEngine;
using UnityEngine.UI;

public class GameUIController : MonoBehaviour
{

    public Text coinText;
    public Text[] scores;
    public RectTransform warning;
    [SerializeField]
    private GameObject[] gameUIObjects; //references to the base game UI objects

    [SerializeField]
    private GameObject[] challengeUIObjects; //references to the challenge UI objects
    public void ResetButtonPressed()
    {
        // Ends the round through Die, so a manual reset counts as a round played.
        GameController.instance.Die();
    }
    /// <summary>
    /// Sets current score both within the game and on the SOR screen
    /// </summary>
    public void SetScore(string _score)
    {
        for (int i = 0; i < scores.Length; i++)
        {
            scores[i].text = _score;
        }
    }
    /// <summary>
    /// Sets warning position based on passed y-axis value
    /// </summary>
    public void SetWarningPos(float _yPos)
    {
        // Equal min and max pin the warning to the right edge at a normalised height of _yPos, 0
        // at the bottom and 1 at the top.
        warning.anchorMax = warning.anchorMin = new Vector2(1f, _yPos);
    }
    /// <summary>
    /// Toggles Warning UI sign from incoming hazzard trigger
    /// </summary>
    public void ToggleWarning(bool _state)
    {
        if ((warning != null) && (warning.gameObject != null) ) warning.gameObject.SetActive(_state);
    }
    /// <summary>
    /// Shows the required challenge UI
    /// </summary>
    public void SetChallengeUI()
    {
        // Hiding first and showing second means an object in both lists ends up active.
        for (int i = 0; i < gameUIObjects.Length; i++)
            gameUIObjects[i].SetActive(false);
        for (int i = 0; i < challengeUIObjects.Length; i++)
            challengeUIObjects[i].SetActive(true);
    }
    /// <summary>
    /// Resets the UI to the base game UI
    /// </summary>
    public void SetGameUI()
    {
        // Same order in reverse, so an object in both lists also ends up active here.
        for (int i = 0; i < challengeUIObjects.Length; i++)
            challengeUIObjects[i].SetActive(false);
        for (int i = 0; i < gameUIObjects.Length; i++)
            gameUIObjects[i].SetActive(true);
    }


}
