/*
 * Reads the camera authorization status and reports it as one of three events: granted, show the
 * prompt button, or send the user to settings. Start checks once, and a resume from background
 * checks again unless the system prompt is open. EnableCamera records that the first check is
 * over, then runs a coroutine that requests access when needed, waits for the answer and reports
 * the result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CameraPermissionsCheck : MonoBehaviour
{
    [HideInInspector] public UnityEvent OnRequireChangeInSettings;
    [HideInInspector] public UnityEvent OnCameraPermissionGranted;
    [HideInInspector] public UnityEvent OnShowPromptButton;

    /// <summary>
    /// PlayerPrefs key. An absent key reads as 1, so a new install counts as a first time.
    /// </summary>
    private const string FIRST_TIME = "IsFirstCameraCheck";

    private bool _isFirstTime;

    /// <summary>
    /// True while the native request is pending, so resuming from that prompt does not start a
    /// second check.
    /// </summary>
    private bool _isPromptOpen;
    private bool _wasPaused;

    private Coroutine _cameraCheckRoutine;

    private void Start()
    {
        _isFirstTime = PlayerPrefs.GetInt(FIRST_TIME, 1) == 1;
        CheckStatus();
    }
    private void OnApplicationPause(bool pauseStatus)
    {
        // Only a pause followed by a resume rechecks, which picks up changes made while the app
        // was in the background.
        if(_wasPaused && !pauseStatus && !_isPromptOpen) 
        {
            Debug.Log("--- Recheck");
            CheckStatus();
        }
        _wasPaused = pauseStatus;
    }

    private void CheckStatus()
    {
        var camStatus = NativePermissionChecks.GetCameraAuthorizationStatus();
        switch (camStatus)
        {
            case CameraAuthorizationStatus.Authorized:
                Granted();
                break;
            case CameraAuthorizationStatus.NotDetermined:
                Prompt();
                break;
            case CameraAuthorizationStatus.Restricted:
                Settings();
                break;
            case CameraAuthorizationStatus.Denied:
                // Before the user has pressed the button, a denial still shows the prompt. After
                // that, only the settings route remains.
                if (_isFirstTime)
                {
                    Prompt();
                }
                else
                {
                    Settings();
                }
                break;
        }
    }

    public void OpenSettings()
    {
        NativePermissionChecks.OpenSettingsMenu();
    }

    public void EnableCamera()
    {
        // Ignores presses while a request is still running.
        if(_cameraCheckRoutine != null)
        {
            return;
        }

        if (_isFirstTime)
        {
            _isFirstTime = false;
            PlayerPrefs.SetInt(FIRST_TIME, 0);
            PlayerPrefs.Save();
        }

        _cameraCheckRoutine = StartCoroutine(CameraCheckRoutine());
    }

    private IEnumerator CameraCheckRoutine()
    {
        // A request is sent when the status reads Denied or NotDetermined. Any other status goes
        // straight to the final check.
        var requestStatus = NativePermissionChecks.GetCameraAuthorizationStatus();
        if (requestStatus == CameraAuthorizationStatus.Denied || requestStatus == CameraAuthorizationStatus.NotDetermined)
        {
            Debug.Log("---- Request access to camera.");
            NativePermissionChecks.RequestCameraAccess();
            _isPromptOpen = true;
            // Polled once per frame until the native request reports that it has finished.
            while (!NativePermissionChecks.HasRequestCameraAccessFinished())
            {
                yield return null;
            }
            _isPromptOpen = false;
        }

        var status = NativePermissionChecks.GetCameraAuthorizationStatus();

        if (status == CameraAuthorizationStatus.Authorized)
        {
            Debug.Log("---- Access to camera granted.");
            Granted();
        }
        else if (status == CameraAuthorizationStatus.Denied)
        {
            Debug.Log("---- Access to camera denied.");
            Settings();
        }
        else if (status == CameraAuthorizationStatus.Restricted)
        {
            Debug.Log("---- The user is not allowed access to the camera.");
            Settings();
        }
        // Cleared so the next EnableCamera can start a new request. A status still reading
        // NotDetermined raises no event.
        _cameraCheckRoutine = null;
    }

    private void Settings()
    {
        OnRequireChangeInSettings?.Invoke();
    }

    private void Prompt()
    {
        OnShowPromptButton?.Invoke();
    }

    private void Granted()
    {
        OnCameraPermissionGranted?.Invoke();
    }
}
