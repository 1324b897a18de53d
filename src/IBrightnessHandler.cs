/// <summary>
/// Reads and sets the screen brightness on one platform, as a value from 0 to 1.
/// </summary>
public interface IBrightnessHandler
{
    float GetBrightness();

    void SetBrightness(float normalizedValue);

    /// <summary>
    /// Releases native resources; the handler must not be used afterwards.
    /// </summary>
    void CleanUp();
}
