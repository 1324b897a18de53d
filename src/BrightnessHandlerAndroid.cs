/*
 * Reads and sets screen brightness through Android Java calls. The constructor gets the Unity
 * activity and, from it, the content resolver and window. GetBrightness reads the system setting,
 * SetBrightness overrides the brightness of this window only, and CleanUp releases all four Java
 * references.
 */
using UnityEngine;

public class BrightnessHandlerAndroid : IBrightnessHandler
{
    private AndroidJavaClass _settings;
    private AndroidJavaObject _currentActivity;
    private AndroidJavaObject _contentResolver;
    private AndroidJavaObject _window;

    public BrightnessHandlerAndroid()
    {
        _settings = new AndroidJavaClass("android.provider.Settings$System");

        using (var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            _currentActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
        }

        // Both calls need the activity fetched just above.
        _contentResolver = _currentActivity.Call<AndroidJavaObject>("getContentResolver");
        _window = _currentActivity.Call<AndroidJavaObject>("getWindow");
    }

    public float GetBrightness()
    {
        var currentBrightness = 0.5f;

        try
        {
            var brightnessIntValue = _settings.CallStatic<int>("getInt", _contentResolver, "screen_brightness");
            // The system value is treated as 0–255, so a reading of 128 gives about 0.502; if the
            // read throws, the 0.5 default is returned.
            currentBrightness = brightnessIntValue / 255.0f;
        }
        catch (System.Exception ex)
        {
            Debug.LogError("----- Get Error " + ex.Message);
        }

        return currentBrightness;
    }

    public void SetBrightness(float normalizedValue)
    {
        normalizedValue = Mathf.Clamp01(normalizedValue);

        // Window attributes are changed on the Android UI thread, and this call queues the work
        // there; errors inside it are logged, not thrown to the caller.
        _currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            try
            {
                using (var attributes = _window.Call<AndroidJavaObject>("getAttributes"))
                {
                    attributes.Set("screenBrightness", normalizedValue);
                    _window.Call("setAttributes", attributes);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError("----- Set Error " + ex.Message);
            }
        }));
    }

    public void CleanUp()
    {
        _window.Dispose();
        _contentResolver.Dispose();
        _currentActivity.Dispose();
        _settings.Dispose();
    }
}
