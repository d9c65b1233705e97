using UnityEngine;

/// <summary>
/// The end-of-round panel with its EXP slider.
/// </summary>
public class EndOfRound : MonoBehaviour
{
    public static EndOfRound instance;

    [SerializeField]
    private CustomSlider expSlider;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        // The round's EXP is added when this panel shows; GameController.Die skips it after EOR.
        PlayerController.instance.UpdateEXP();
    }

    public void UpdateEXPSlider(float startVal, float endVal, float time)
    {
        expSlider.LerpSliderInTime(startVal, endVal, time);
    }
}
