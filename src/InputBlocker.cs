using UnityEngine;

/// <summary>
/// Full-screen blocker shown while an ad runs.
/// </summary>
public class InputBlocker : MonoBehaviour
{
    public static GameObject instance;

    void Awake()
    {
        instance = gameObject;
    }
}
