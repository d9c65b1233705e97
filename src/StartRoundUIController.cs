using UnityEngine;

/// <summary>
/// The start-of-round screen.
/// </summary>
public class StartRoundUIController : MonoBehaviour
{
    public GameObject fppTimer;
}
