/*
 * Shows a text message by putting it in the label and activating this object.
 */
using TMPro;
using UnityEngine;

public class AlertPrompt : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text;

    public void Activate(string text)
    {
        _text.SetText(text);
        gameObject.SetActive(true);
    }
}
