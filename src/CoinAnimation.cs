using UnityEngine;

/// <summary>
/// The coin counter's pop animation.
/// </summary>
public class CoinAnimation : MonoBehaviour
{
    public static Animator m_anim;

    void Awake()
    {
        m_anim = GetComponent<Animator>();
    }
}
