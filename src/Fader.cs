/*
 * Fades a CanvasGroup with DOTween: alpha goes to 0 over fadeInTime on Start, revealing the scene,
 * and back to 1 over fadeOutTime with FadeOut.
 */
using UnityEngine;
using DG.Tweening;

public class Fader : MonoBehaviour {

    [SerializeField]
    private CanvasGroup _faderGroup;
    [SerializeField]
    private float fadeInTime = 1;
    [SerializeField]
    private float fadeOutTime = 1;

    // Use this for initialization
    void Start () {
        FadeIn();
    }
	
    public void FadeIn()
    {
        _faderGroup.DOFade(0, fadeInTime);
    }

    public void FadeOut()
    {
        _faderGroup.DOFade(1, fadeOutTime);
    }
}
