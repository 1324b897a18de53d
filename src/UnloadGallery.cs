/*
 * Forwards Load and Unload to the AppNavigation gallery methods so that they can be called on this
 * component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using EnhancedScrollerDemos.Merged;
public class UnloadGallery : MonoBehaviour {

    public void Unload ()
    {
        AppNavigation.Instance.UnloadGallery();
    }
    public void Load ()
    {
        AppNavigation.Instance.LoadGallery();
    }
    
}
