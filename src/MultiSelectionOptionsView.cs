/*
 * Bottom action bar for multi-selection: it slides up when the gallery controller reports that the
 * selection became non-empty, and slides back down when the selection empties. Its delete, share
 * and save buttons forward to the controller's multi-selection actions.
 */
using EnhancedScrollerDemos.Merged;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MultiSelectionOptionsView : BaseView
{
    [Header("Specific")]
    [SerializeField] private MultipleCellTypesDemo _controller;

    [Header("Buttons")]
    [SerializeField] private Button _deleteBtn;
    [SerializeField] private Button _shareBtn;
    [SerializeField] private Button _saveBtn;

    private float _anchoredPos;
    private float _duration = 0.5f;

    private void OnEnable()
    {
        _deleteBtn.onClick.AddListener(Delete);
        _shareBtn.onClick.AddListener(Share);
        _saveBtn.onClick.AddListener(Save);
    }

    private void OnDisable()
    {
        _deleteBtn.onClick.RemoveListener(Delete);
        _shareBtn.onClick.RemoveListener(Share);
        _saveBtn.onClick.RemoveListener(Save);
    }

    protected override void Awake()
    {
        base.Awake();

        // Saves the designed Y as the shown position, then parks the bar at minus its own height
        // so it starts hidden.
        _anchoredPos = _rectTransform.anchoredPosition.y;
        _rectTransform.anchoredPosition = new Vector2(_rectTransform.anchoredPosition.x, -_rectTransform.rect.height);
        // Subscribed in Awake and removed in OnDestroy, so the bar keeps following selection
        // changes while disabled.
        _controller.OnSelectionToggle += ShowControls;
    }

    private void OnDestroy()
    {
        _controller.OnSelectionToggle -= ShowControls;
    }

    private void ShowControls(bool value)
    {
        if (value)
        {
            AnimateIn();
        }
        else
        {
            AnimateOut();
        }
    }

    private void Save()
    {
        _controller.MultipleSave();
    }

    private void Share()
    {
        _controller.MultipleShare();
    }

    private void Delete()
    {
        // Only opens the confirm panel; with no single thumbnail selected, confirming deletes
        // every selected item.
        _controller.NotifyDeleteIntention();
    }

    public override void AnimateIn()
    {
        Enable(true);
        DOTween.Kill(_tweenId);
        DOTween.Sequence()
               .Insert(0, _rectTransform.DOAnchorPosY(_anchoredPos, _duration))
               .SetId(_tweenId);
    }

    public override void AnimateOut()
    {
        // Killing by id stops a half-finished slide-in so the two tweens never fight;
        // Enable(false) runs only if this slide completes.
        DOTween.Kill(_tweenId);
        DOTween.Sequence()
               .Insert(0, _rectTransform.DOAnchorPosY(-_rectTransform.rect.height, _duration))
               .OnComplete(() => Enable(false))
               .SetId(_tweenId);
    }
}
