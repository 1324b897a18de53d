/*
 * Writes the application version into the label once in Awake, using the serialized format.
 */
using TMPro;
using UnityEngine;

public class AppVersionText : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _text;

    [SerializeField]
    private string _format = "v. {0}";

    private void Awake()
    {
        _text.SetText(string.Format(_format, Application.version));
    }
}
