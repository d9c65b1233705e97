using UnityEngine;

/// <summary>
/// Root of a challenge level.
/// </summary>
public class ChallengeModePrefab : MonoBehaviour
{
    /// <summary>
    /// The challenge level that is loaded; null in the endless level.
    /// </summary>
    public static ChallengeModePrefab inst;

    public challengeTypes challengeType;

    void Awake()
    {
        inst = this;
    }
}
