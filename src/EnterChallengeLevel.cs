using UnityEngine;

/// <summary>
/// A challenge level's button; clicking it starts the level.
/// </summary>
public class EnterChallengeLevel : MonoBehaviour
{
    public GameObject levelPrefab;

    /// <summary>
    /// The level last entered; none at game start.
    /// </summary>
    public static GameObject lastEntered;

    public static void Init()
    {
        lastEntered = null;
    }

    public void Enter()
    {
        lastEntered = levelPrefab;
        GameController.instance.StartChallengeLevel(levelPrefab);
    }
}
