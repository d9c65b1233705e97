/*
 * Drives an Image's fill amount, either directly or through coroutines that animate it over a
 * fixed time or at a fixed rate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CustomSlider : MonoBehaviour
{
    [SerializeField]
    Image fill;

    public void SetFillAmount(float val)
    {
        fill.fillAmount = val;
    }

    public void LerpSliderInTime(float startVal, float endVal, float time)
    {
        StartCoroutine(LerpFillInTime(startVal, endVal, time));
    }

    public void LerpSliderBySpeed(float startVal, float endVal, float speed)
    {
        StartCoroutine(LerpFillBySpeed(startVal, endVal, speed));
    }

    private IEnumerator LerpFillInTime(float startVal, float endVal, float time)
    {
        float lerpTimer = 0.0f;
        // The last step lands exactly on endVal.
        while (lerpTimer < time)
        {
            // Linear in elapsed time: going from 0 to 1 over 2 s gives 0.5 after 1 s. A time of 0
            // skips the loop.
            float t = lerpTimer / time;
            fill.fillAmount = startVal + (endVal - startVal) * t;
            lerpTimer += Time.deltaTime;
            yield return null;
        }
        fill.fillAmount = endVal;
    }

    private IEnumerator LerpFillBySpeed(float startVal, float endVal, float speed)
    {
        float lerpTimer = startVal;
        // Only counts upward and is capped at endVal; if endVal isn't above startVal, nothing is
        // written. Going from 0.2 to 0.8 at speed 0.5 takes 1.2 s.
        while (lerpTimer < endVal)
        {
            lerpTimer += Time.deltaTime * speed;
            if (lerpTimer > endVal)
            {
                lerpTimer = endVal;
            }
            fill.fillAmount = lerpTimer;
            yield return null;
        }
    }
}
