/*
 * Forwards brightness reads and writes to the native getBrightness and setBrightness functions,
 * which "__Internal" binds to code linked into the app itself.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class BrightnessHandlerIOS : IBrightnessHandler
{
    [DllImport("__Internal", EntryPoint = "getBrightness")]
    private static extern float getBrightness();

    [DllImport("__Internal", EntryPoint = "setBrightness")]
    private static extern void setBrightness(float brightness);

    public BrightnessHandlerIOS()
    {
    }

    public float GetBrightness()
    {
        var currentBrightness = getBrightness();
        return currentBrightness;
    }

    public void SetBrightness(float normalizedValue)
    {
        // Only writes are clamped to 0–1; GetBrightness returns the native value unchanged.
        normalizedValue = Mathf.Clamp01(normalizedValue);
        setBrightness(normalizedValue);
    }

    public void CleanUp()
    {
    }
}
