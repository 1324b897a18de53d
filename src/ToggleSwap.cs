using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (Toggle))]
public class ToggleSwap : MonoBehaviour
{
    [SerializeField]
    private Image _image;
    [SerializeField]
    private Sprite _on;
    [SerializeField]
    private Sprite _off;

    private Toggle _toggle;

    private void 
    OnEnable ()
    {
        if (_toggle == null)
        {
            _toggle = GetComponent<Toggle>();
        }

        // Added on enable and removed on disable, so re-enabling does not stack listeners. The
        // sprite is set to the current value here and then follows each change.
        _toggle.onValueChanged.AddListener (Swap);
        Swap (_toggle.isOn);
    }

    private void 
    OnDisable ()
    {
        _toggle.onValueChanged.RemoveListener (Swap);
    }

    private void
    Swap (bool value)
    {
        _image.sprite = (value) ? _on : _off;
    }
}
