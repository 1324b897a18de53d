using UnityEngine;

/// <summary>
/// Covers the feed while its content loads, and tells the user when loading failed.
/// </summary>
public class LoadingPanel : MonoBehaviour
{
    [SerializeField] private GameObject _loadingState;
    [SerializeField] private GameObject _failedState;

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetLoadingState()
    {
        ShowState(true);
    }

    public void SetFailedToLoad()
    {
        ShowState(false);
    }

    private void ShowState(bool loading)
    {
        gameObject.SetActive(true);
        _loadingState.SetActive(loading);
        _failedState.SetActive(!loading);
    }
}
