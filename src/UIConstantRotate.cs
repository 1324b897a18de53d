/*
 * Spins a UI element about its z axis by rotateSpeed degrees every frame, so the speed depends on
 * the frame rate.
 */
using UnityEngine;

public class UIConstantRotate : MonoBehaviour
{
    private RectTransform _rectTransform;

    [SerializeField]
    private float rotateSpeed = -10.0f;

    void Start()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        _rectTransform.Rotate(new Vector3(0, 0, rotateSpeed));
    }
}
