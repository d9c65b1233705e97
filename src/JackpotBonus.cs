using UnityEngine;

/// <summary>
/// The jackpot bonus of a run.
/// </summary>
public class JackpotBonus : MonoBehaviour
{
    public static JackpotBonus instance;

    private Vector3 startPos;

    void Awake()
    {
        instance = this;
        startPos = transform.position;
    }

    /// <summary>
    /// Back where it started, with all of its parts shown again.
    /// </summary>
    public void Reset()
    {
        transform.position = startPos;
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }
    }
}
