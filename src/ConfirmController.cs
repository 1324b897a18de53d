/// <summary>
/// State shared with the ConfirmDetails screen.
/// </summary>
public static class ConfirmController
{
    /// <summary>
    /// Set while an answer is being edited from the details summary, so the question screen
    /// returns there instead of going on.
    /// </summary>
    public static bool EditActive = false;
}
