/*
 * Shows one of three panels (prompt, settings or granted) for each event raised by the linked
 * permission check. The prompt button is forwarded to the check's EnableCamera. On a grant, the
 * view hides itself and asks the navigation singleton to load the camera scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraPermissionsView : BaseView
{
    [SerializeField]
    private CameraPermissionsCheck _cameraPermissionsCheck;

    [Header("Views")]
    [SerializeField]
    private GameObject _prompt;

    [SerializeField]
    private GameObject _granted;

    [SerializeField]
    private GameObject _settings;

    [Header("Buttons")]
    [SerializeField]
    private Button _promptButton;

    /// <summary>
    /// Listeners are added on enable and removed on disable, so a disabled view neither reacts to
    /// events nor leaves handlers behind.
    /// </summary>
    private void OnEnable()
    {
        _cameraPermissionsCheck.OnShowPromptButton.AddListener(ShowPromptButton);
        _cameraPermissionsCheck.OnCameraPermissionGranted.AddListener(ShowGranted);
        _cameraPermissionsCheck.OnRequireChangeInSettings.AddListener(ShowSettings);

        _promptButton.onClick.AddListener(EnableCamera);
    }

    private void OnDisable()
    {
        _cameraPermissionsCheck.OnShowPromptButton.RemoveListener(ShowPromptButton);
        _cameraPermissionsCheck.OnCameraPermissionGranted.RemoveListener(ShowGranted);
        _cameraPermissionsCheck.OnRequireChangeInSettings.RemoveListener(ShowSettings);

        _promptButton.onClick.RemoveListener(EnableCamera);
    }

    private void EnableCamera()
    {
        _cameraPermissionsCheck.EnableCamera();
    }

    private void ShowSettings()
    {
        _prompt.SetActive(false);
        _settings.SetActive(true);
        // The granted panel is optional, while the prompt and settings panels must be assigned.
        if(_granted != null)
        {
            _granted.SetActive(false);
        }
    }

    private void ShowPromptButton()
    {
        _prompt.SetActive(true);
        _settings.SetActive(false);
        if (_granted != null)
        {
            _granted.SetActive(false);
        }
    }

    private void ShowGranted()
    {
        _prompt.SetActive(false);
        _settings.SetActive(false);
        if (_granted != null)
        {
            _granted.SetActive(true);
        }
        // Hides the view through its canvas group before the camera scene replaces this one.
        Show(false);
        AppNavigation.Instance.LoadPermissionGranted();
    }
}
