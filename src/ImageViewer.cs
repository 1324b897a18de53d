/*
 * Shows a sprite over a CanvasGroup. ShowImage enables input and plays the intro, and HideImage
 * disables input and plays the outro. When the outro ends, the image and the whole object are
 * deactivated and the scene's MediaPlayerController is told that the close finished. IsOpen stops
 * either call from running twice in a row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ImageViewer : MonoBehaviour
{
    [SerializeField] private Image _image;
    private UITransitionAnimation _uitransitionAnimation;
    private CanvasGroup _canvasGroup;
    public Action OnClose;
    private bool IsOpen;

    private void Awake()
    {
        _uitransitionAnimation = GetComponent<UITransitionAnimation>();
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    public void ShowImage(Sprite _sprite)
    {
        if (IsOpen) return; //Impede de executar a ação duas vezes seguidas

        IsOpen = true;
        _canvasGroup.blocksRaycasts = true;
        _canvasGroup.interactable = true;
        _uitransitionAnimation.PlayIntroAnimation(true);
        _image.gameObject.SetActive(true);
        _image.sprite = _sprite;
    }

    public void HideImage()
    {
        if (!IsOpen) return; //Impede de executar a ação duas vezes seguidas

        IsOpen = false;
        _canvasGroup.blocksRaycasts = false;
        _canvasGroup.interactable = false;
        _uitransitionAnimation.PlayOutroAnimation(OnOutroComplete);
    }

    private void OnOutroComplete()
    {
        _image.gameObject.SetActive(false);
        // The controller is looked up again on each close instead of being kept in a field.
        FindObjectOfType<MediaPlayerController>().OnCloseComplete();
        this.gameObject.SetActive(false);
    }
}
