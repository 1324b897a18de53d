/*
 * A mode view that turns clicks on its navigation buttons into calls on the MirrorController.
 * Every button in the mirror and menu lists opens the mirror or the menu, and the selfie,
 * timelapse and feed buttons open those screens. Listeners are added on enable and removed on
 * disable, so a disabled view sends no calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuModeView : ModeView
{
    [Header("Navigation")]
    [SerializeField] private MirrorController _controller;

    [Header("Navigation Buttons")]
    [SerializeField] private List<Button> _mirrorButtons;
    [SerializeField] private List<Button> _menuButtons;
    [SerializeField] private Button _selfieButton;
    [SerializeField] private Button _timelapseButton;
    [SerializeField] private Button _feedButton;

    private void OnEnable()
    {
        _mirrorButtons.ForEach(b => { b.onClick.AddListener(OpenMirror); });
        _menuButtons.ForEach(b => { b.onClick.AddListener(OpenMenu); });
        _selfieButton.onClick.AddListener(OpenSelfie);
        _timelapseButton.onClick.AddListener(OpenTimelapse);
        _feedButton.onClick.AddListener(OpenFeed);
    }

    private void OnDisable()
    {
        _mirrorButtons.ForEach(b => { b.onClick.RemoveListener(OpenMirror); });
        _menuButtons.ForEach(b => { b.onClick.RemoveListener(OpenMenu); });
        _selfieButton.onClick.RemoveListener(OpenSelfie);
        _timelapseButton.onClick.RemoveListener(OpenTimelapse);
        _feedButton.onClick.RemoveListener(OpenFeed);
    }

    private void OpenTimelapse()
    {
        _controller.ShowTimelapse();
    }

    private void OpenSelfie()
    {
        _controller.ShowSelfie();
    }

    private void OpenMirror()
    {
        _controller.OpenMirror();
    }

    private void OpenMenu()
    {
        _controller.OpenMenu();
    }

    private void OpenFeed()
    {
        _controller.OpenFeed();
    }

    /// <summary>
    /// Show neither shows nor hides the view, and it does not use time.
    /// </summary>
    public override void Show(bool value, bool showTransitionHint, float time)
    {
        // The hint appears only when the view is shown with a hint requested, and hiding always
        // clears it.
        ShowTransitionHint(value && showTransitionHint);
    }
}
