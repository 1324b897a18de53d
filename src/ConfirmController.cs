using UnityEngine;

/// <summary>
/// Controller of the ConfirmDetails screen.
/// </summary>
public class ConfirmController : MonoBehaviour
{
    /// <summary>
    /// Set while an answer is being edited from the details summary, so the question screen
    /// returns there instead of going on.
    /// </summary>
    public static bool EditActive = false;
}
