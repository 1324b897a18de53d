/*
 * Base for UI views that can start inactive or invisible, with visibility and input controlled
 * through an optional CanvasGroup. The animation hooks do nothing unless a subclass overrides
 * them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public abstract class BaseView : MonoBehaviour
{
    [SerializeField]
    protected bool _startInactive;

    [SerializeField]
    protected bool _startInvisible;

    [SerializeField]
    protected CanvasGroup _canvasGroup;

    protected RectTransform _rectTransform;

    /// <summary>
    /// Each instance gets its own object, so it can serve as a per-view tween id.
    /// </summary>
    protected object _tweenId = new object();

    protected virtual void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
        // Inactive is applied before invisible. With both set, the object is deactivated and its
        // canvas group is also set to alpha 0.
        if (_startInactive)
        {
            Enable(false);
        }
        if (_startInvisible)
        {
            Show(false);
        }
    }

    public virtual void Enable(bool value)
    {
        gameObject.SetActive(value);
    }

    public virtual void Show(bool value)
    {
        // Without a CanvasGroup, both Show and SetCanvasGroup do nothing.
        if (_canvasGroup == null)
        {
            return;
        }
        _canvasGroup.alpha = value ? 1 : 0;
        _canvasGroup.blocksRaycasts = value;
    }

    public virtual void AnimateIn()
    {

    }

    public virtual void AnimateOut()
    {

    }

    protected virtual void SetCanvasGroup(bool interactable, bool blockRaycast = true)
    {
        if (_canvasGroup == null)
        {
            return;
        }

        _canvasGroup.interactable = interactable;
        _canvasGroup.blocksRaycasts = blockRaycast;
    }
}
