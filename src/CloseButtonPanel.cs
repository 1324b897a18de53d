using UnityEngine;

/// <summary>
/// The close button of the maximized feed: shown while the feed is maximized, hidden otherwise.
/// </summary>
public class CloseButtonPanel : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
