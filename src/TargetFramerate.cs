/*
 * Sets Application.targetFrameRate once on Awake from the serialized _frameRate, which defaults to
 * 60.
 */
using UnityEngine;

internal class TargetFramerate : MonoBehaviour
{
    [SerializeField]
    private int _frameRate = 60;

    void 
    Awake ()
    {
        Application.targetFrameRate = _frameRate;
    }
}
