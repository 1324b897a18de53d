/*
 * Handler that touches no device: GetBrightness returns a fresh random 0–1 value on each call,
 * while SetBrightness and CleanUp do nothing.
 */
using UnityEngine;

public class BrightnessHandlerDummy : IBrightnessHandler
{
    public BrightnessHandlerDummy()
    {
    }

    public float GetBrightness()
    {
        var currentBrightness = Random.Range(0.0f, 1.0f);
        return currentBrightness;
    }

    public void SetBrightness(float normalizedValue)
    {
    }

    public void CleanUp()
    {
    }
}
