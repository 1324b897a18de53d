using UnityEngine;

/// <summary>
/// The face image of the intro UI; the latest one created is reachable through _instance.
/// </summary>
public class FaceCanvasImage : MonoBehaviour
{
    public static FaceCanvasImage _instance;

    private void Awake()
    {
        _instance = this;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
