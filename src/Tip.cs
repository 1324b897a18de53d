using DG.Tweening;
using UnityEngine;

/// <summary>
/// One tip bubble. Show fades it in and Hide fades it out; callers activate the object before
/// Show and deactivate it themselves after Hide.
/// </summary>
public class Tip : MonoBehaviour
{
    [SerializeField] private CanvasGroup _canvasGroup;
    [SerializeField] private float _fadeDuration = 0.3f;

    /// <summary>
    /// A distinct object per tip, so killing by this id stops only this tip's fade.
    /// </summary>
    private object _tweenId = new object();

    public void Show()
    {
        DOTween.Kill(_tweenId);
        _canvasGroup.alpha = 0;
        _canvasGroup.DOFade(1, _fadeDuration).SetId(_tweenId);
    }

    public void Hide()
    {
        DOTween.Kill(_tweenId);
        _canvasGroup.DOFade(0, _fadeDuration).SetId(_tweenId);
    }
}
