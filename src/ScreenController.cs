using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton for scene flow: the intro on first run, otherwise the permission check.
/// When Camera loads it adds Selfie or opens FaceAnalizer.
/// </summary>
public class ScreenController : MonoBehaviour
{
    public static ScreenController Instance { get; private set; }

    private bool _showSetUpAfterCameraCheck; 

    private const string HAS_SETUP = "HasSetUp";
    private bool _hasCompletedSetup = false;

    private string _introScene = "Main";
    private string _permissionsCheckScene = "CameraPermissions";
    private string _mainAppScene = "Camera";
    private string _selfie = "Selfie";
    private string _setUpScene = "FaceAnalizer"; 

    private string _currentScene = string.Empty;
    private string _sceneToLoad = string.Empty;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            if (Instance != this)
            {
                // Only the first instance survives, so scene events and routing are handled once.
                // The return stops the copy from starting any load.
                DestroyImmediate(this.gameObject);
            }
            return;
        }

        // Check if user has set up Melrolia
        _hasCompletedSetup = (PlayerPrefs.GetInt(HAS_SETUP, 0) == 1);

        // Go to set up screen
        if (!_hasCompletedSetup)
        {
            SceneManager.LoadSceneAsync(_introScene);
        }
        // Go stright to camera permision check
        else
        {
            LoadPermissionsCheck();
        }
    }

    // Succesfull Set up 
    public void LoadSetUp()
    {
        // The flag is never cleared in this class, so every later Camera load also opens setup.
        _showSetUpAfterCameraCheck = true;
        LoadPermissionsCheck();
    }

    // Camera permission check
    public void LoadPermissionsCheck()
    {
        SceneManager.LoadSceneAsync(_permissionsCheckScene);
    }

    // Camera granted
    public void LoadPermissionGranted()
    {
        SceneManager.LoadSceneAsync(_mainAppScene);
    }

    private void OnEnable()
    {
        SceneManager.sceneLoaded += this.OnSceneLoaded;
        SceneManager.sceneUnloaded += this.OnSceneUnloaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= this.OnSceneLoaded;
        SceneManager.sceneUnloaded -= this.OnSceneUnloaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Only a Single-mode load of Camera triggers routing. The additive loads below do not
        // re-enter this branch.
        if (scene.name.Equals(_mainAppScene) && mode == LoadSceneMode.Single)
        {
            // The Single load unloaded the scene opened before, so none is current any more.
            _currentScene = string.Empty;
            if (_showSetUpAfterCameraCheck)
            {
                OpenScene(_setUpScene);
            }
            else
            {
                // Selfie is loaded directly rather than through OpenScene, so _currentScene is not
                // set for it.
                SceneManager.LoadSceneAsync(_selfie, LoadSceneMode.Additive);
            }
        }
    }

    private void OnSceneUnloaded(Scene scene)
    {
    }

    public void OpenScene(string _scene, float delayToClose = 0)
    {
        // The first call after a Single load of Camera loads at once, synchronously, and ignores
        // delayToClose. Later calls load the new scene additively and unload the old one when it
        // completes, so both exist briefly.
        if (string.IsNullOrEmpty(_currentScene))
        {
            _currentScene = _scene;
            SceneManager.LoadScene(_scene, LoadSceneMode.Additive);
        }
        else
        {
            StartCoroutine(DelayToCloseCurrentScene(_scene, delayToClose));
        }
    }

    IEnumerator DelayToCloseCurrentScene(string _newScene, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // OnLoadComplete reads this field rather than the finished operation, so it holds the most
        // recently requested scene.
        _sceneToLoad = _newScene;
        SceneManager.LoadSceneAsync(_newScene, LoadSceneMode.Additive).completed += OnLoadComplete;
    }

    private void OnLoadComplete(AsyncOperation asyncOp)
    {
        Scene sceneToUnload = SceneManager.GetSceneByName(_currentScene);
        SceneManager.UnloadScene(sceneToUnload);
        _currentScene = _sceneToLoad;
    }
}
