/*
 * Keeps one navigation object alive across scenes. It picks the first scene from the saved setup
 * flag, then swaps additive scenes on top of the camera scene. Awake opens either the intro scene
 * or the permission check. Once the camera scene loads in Single mode, OnSceneLoaded opens either
 * the setup scene or the feeds and mirror scenes. OpenScene tracks one additive scene in
 * _currentScene, and the gallery and settings scenes are loaded beside it with the front camera
 * switched off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AppNavigation : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; any later copy destroys itself.
    /// </summary>
    public static AppNavigation Instance { get; private set; }

    private string _introScene = "Main";
    private string _permissionsCheckScene = "CameraPermissions";
    private string _feeds = "Feeds";
    private string _mainAppScene = "Camera";
    private string _mirror = "Mirror";
    private string _setUpScene = "FaceAnalizer";
    private string _settings = "Settings";
    private string _gallery = "00";
    /// <summary>
    /// Name of the scene last opened through OpenScene. While it is empty, the next OpenScene loads
    /// directly without closing anything.
    /// </summary>
    private string _currentScene = string.Empty;
    /// <summary>
    /// Scene that OnLoadComplete waits on; it becomes _currentScene once the old scene has been
    /// unloaded.
    /// </summary>
    private string _sceneToLoad = string.Empty;
    /// <summary>
    /// Set by LoadSetUp and cleared by OnSceneLoaded, so setup replaces the feeds and mirror only
    /// on the next camera scene load.
    /// </summary>
    private bool _showSetUpAfterCameraCheck;
    private bool _hasCompletedSetup;

    /// <summary>
    /// Raised before a scene swap or a delayed gallery close, so listeners have the delay time to
    /// react before anything unloads.
    /// </summary>
    public event System.Action OnCloseSceneRequested;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // A second copy removes itself at once. The return below keeps it from loading any
            // scene or changing the screen settings.
            if (Instance != this)
            {
                DestroyImmediate(this.gameObject);
            }
            return;
        }

        // A missing HasSetUp key reads as 0, so a fresh install goes to the intro scene. Only a
        // stored 1 goes straight to the permission check.
        _hasCompletedSetup = PlayerPrefs.GetInt("HasSetUp", 0) == 1;

        if(!_hasCompletedSetup)
        {
            SceneManager.LoadSceneAsync(_introScene, LoadSceneMode.Single);
        }
        else
        {
            LoadPermissionsCheck();
        }

        Screen.orientation = ScreenOrientation.Portrait;
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToPortrait = false;
    }

    private void Start()
    {
        AnalyticsWrapper.ReportAppLaunched();
        // FirstTime reads 0 when absent, so the first launch only stores 1. Every later launch
        // reports a returning user, along with whether setup was completed.
        if(PlayerPrefs.GetInt("FirstTime") != 0)
        {
            AnalyticsWrapper.ReportReturningUser(PlayerPrefs.GetInt("HasSetUp") == 1);
        }
        else
        {
            PlayerPrefs.SetInt("FirstTime", 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Runs the permission check first. The flag makes the camera scene load that follows open
    /// setup instead of the feeds and mirror.
    /// </summary>
    public void LoadSetUp()
    {
        _showSetUpAfterCameraCheck = true;
        LoadPermissionsCheck();
    }

    public void LoadPermissionsCheck()
    {
        SceneManager.LoadSceneAsync(_permissionsCheckScene, LoadSceneMode.Single);
    }
    public void LoadPermissionGranted()
    {
        SceneManager.LoadSceneAsync(_mainAppScene, LoadSceneMode.Single);
    }

    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }


    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Additive loads of the camera scene are ignored here, so only a full switch to it
        // triggers the extra scenes.
        if (scene.name.Equals(_mainAppScene) && mode == LoadSceneMode.Single)
        {
            if(_showSetUpAfterCameraCheck)
            {
                _showSetUpAfterCameraCheck = false;
                OpenScene(_setUpScene);
            }
            else
            {
                SceneManager.LoadSceneAsync(_feeds, LoadSceneMode.Additive);
                SceneManager.LoadSceneAsync(_mirror, LoadSceneMode.Additive);
            }
        }
    }

    private void OnSceneUnloaded(Scene scene)
    {
        if (scene.name.Equals(_gallery))
        {
            FrontCamera.Instance.Enable(true);
        }
    }

    public void OpenScene(string _scene, float delayToClose = 0f)
    {
        // Example: with nothing open, OpenScene("A") loads A at once. A later OpenScene("B", 0.5f)
        // raises the close event, waits 0.5 s, loads B, and unloads A only after B has finished
        // loading.
        if (string.IsNullOrEmpty(_currentScene))
        {
            _currentScene = _scene;
            SceneManager.LoadScene(_scene, LoadSceneMode.Additive);
        }
        else
        {
            OnCloseSceneRequested?.Invoke();
            StartCoroutine(DelayToCloseCurrentScene(_scene, delayToClose));
        }
    }

    private IEnumerator DelayToCloseCurrentScene(string _newScene, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        _sceneToLoad = _newScene;

        // Opening the mirror also loads the feeds scene alongside it.
        if(_sceneToLoad == _mirror)
        {
            SceneManager.LoadSceneAsync(_feeds, LoadSceneMode.Additive);
        }

        // The old scene is unloaded in the completion callback, so it stays loaded until the new
        // one is ready.
        SceneManager.LoadSceneAsync(_newScene, LoadSceneMode.Additive).completed += OnLoadComplete;
    }

    private void OnLoadComplete(AsyncOperation asyncOp)
    {
        // _currentScene still names the old scene here; it is replaced by the name the coroutine
        // saved in _sceneToLoad.
        var unloadScene = SceneManager.GetSceneByName(_currentScene);
        SceneManager.UnloadScene(unloadScene);
        _currentScene = _sceneToLoad; 
        // Frees assets left unreferenced by the unloaded scene.
        Resources.UnloadUnusedAssets();
    }

    public void LoadGallery()
    {
        // The camera stays off while the gallery is open. OnSceneUnloaded turns it back on
        // whenever the gallery scene unloads.
        FrontCamera.Instance.Enable(false);
        SceneManager.LoadSceneAsync(_gallery, LoadSceneMode.Additive);
    }

    public void UnloadGallery()
    {
        SceneManager.UnloadSceneAsync(_gallery);
        Resources.UnloadUnusedAssets();

    }

    public void LoadSettings()
    {
        FrontCamera.Instance.Enable(false);
        SceneManager.LoadSceneAsync(_settings, LoadSceneMode.Additive);
    }

    public void UnloadSettings(bool isTutotial = false)
    {
        if(!isTutotial)
        {
            SceneManager.UnloadSceneAsync(_settings);
        }
        else
        {
            // With the tutorial flag, OnTutorialUnload runs after settings unloads and may open
            // the onboarding scene.
            SceneManager.UnloadSceneAsync(_settings).completed += OnTutorialUnload;
        }
    }

    /// <summary>
    /// Delayed variant: raises OnCloseSceneRequested first, then unloads the gallery after delay
    /// seconds.
    /// </summary>
    internal void UnloadGallery(float delay)
    {
        OnCloseSceneRequested?.Invoke();
        StartCoroutine(DelayToCloseGallery(delay));
    }

    private IEnumerator DelayToCloseGallery(float delay)
    {
        yield return new WaitForSeconds(delay);
        this.UnloadGallery();
    }

    /// <summary>
    /// Clears _currentScene so the next OpenScene loads directly, then unloads every loaded scene
    /// except the camera and settings scenes, walking from the last index down.
    /// </summary>
    public void UnloadAllButSettings()
    {
        _currentScene = string.Empty;
        FrontCamera.Instance.Enable(true);
        for (int i = SceneManager.sceneCount - 1; i >= 0; i--)
        {
            var scene = SceneManager.GetSceneAt(i);
            if(scene.name.Equals(_mainAppScene) || scene.name.Equals(_settings))
            {
                continue;
            }
            SceneManager.UnloadSceneAsync(scene).completed += OnTutorialUnload;
        }
    }

    private void OnTutorialUnload(AsyncOperation obj)
    {
        // Unsubscribes so the handler runs once per operation.
        obj.completed -= OnTutorialUnload;
        // Opens the onboarding start only when a single scene is left, for example the camera
        // scene after settings and every other additive scene are gone.
        if(SceneManager.sceneCount == 1)
        {
            OpenScene("OnBoardingStart");
        }
    }
}
