/*
 * Turns a click on the attached Button into a scene change through AppNavigation, using the
 * configured scene name and delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonChangeScreen : MonoBehaviour {
    private Button _button;

    [SerializeField]
    private string _sceneToLoad = string.Empty;

    [SerializeField]
    private float _delayTime = 1;

    private void Start() {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(OnButtonClick);
    }

    private void OnButtonClick() {
        // The listener comes off first, so repeated taps during the delay cannot queue more scene
        // loads.
        _button.onClick.RemoveListener(OnButtonClick);
        AppNavigation.Instance.OpenScene(_sceneToLoad, _delayTime);
    }
}
