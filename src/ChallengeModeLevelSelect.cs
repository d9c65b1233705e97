using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level select panel of one challenge type.
/// </summary>
public class ChallengeModeLevelSelect : MonoBehaviour
{
    public challengeTypes type;

    static Dictionary<challengeTypes, GameObject> panels = new Dictionary<challengeTypes, GameObject>();

    void Awake()
    {
        panels[type] = gameObject;
    }

    public static GameObject Get(challengeTypes type)
    {
        return panels[type];
    }
}
