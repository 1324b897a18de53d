/*
 * Fills the two header labels from the public step and description strings on Start. It also
 * subscribes to the navigator's close request, which plays the outro of the UITransitionAnimation
 * on this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class HeaderView : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _stepNumText;
    [SerializeField] private TextMeshProUGUI _stepDescriptionText;

    public string step = string.Empty;
    public string description = string.Empty;

    [SerializeField] private UITransitionAnimation _transitionAnimation;

    private void Start()
    {
        _transitionAnimation = GetComponent<UITransitionAnimation>();
        AppNavigation.Instance.OnCloseSceneRequested += OnCloseSceneRequested;
        _stepNumText.text = step;
        _stepDescriptionText.text = description;
    }

    private void OnDestroy()
    {
        // A scene unloaded without a close request leaves no handler on the persistent navigator.
        AppNavigation.Instance.OnCloseSceneRequested -= OnCloseSceneRequested;
    }

    private void OnCloseSceneRequested()
    {
        // Unsubscribing on the first request keeps a repeated request from replaying the outro,
        // and removing an absent handler later in OnDestroy does nothing.
        AppNavigation.Instance.OnCloseSceneRequested -= OnCloseSceneRequested;
        _transitionAnimation.PlayOutroAnimation(null);
    }
}
