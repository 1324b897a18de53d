using UnityEngine;

/// <summary>
/// Sits on the settings prefab that UITransitionAnimation loads from Resources; its time scales
/// multiply every transition's durations and delays.
/// </summary>
public class UITransitionAnimationSettings : MonoBehaviour
{
    public float IntroTimeScale = 1f;
    public float OutroTimeScale = 1f;
}
