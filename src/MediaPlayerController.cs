using System;
using UnityEngine;
using VideoPlayerControls.SeparatedUI;

/// <summary>
/// Opens the feed's media: videos in the video player, pictures in the image viewer. It counts as
/// open from PlayVideo or ShowPic until the player's outro ends and calls OnCloseComplete.
/// </summary>
public class MediaPlayerController : MonoBehaviour
{
    [SerializeField] private VideoPlayerController _videoPlayerController;
    [SerializeField] private ImageViewer _imageViewer;

    public Action OnClose;

    private bool _isOpen;

    public bool GetIsOpen()
    {
        return _isOpen;
    }

    /// <summary>
    /// Both players deactivate themselves when closed, so each open activates its player first.
    /// </summary>
    public void PlayVideo(string url)
    {
        _isOpen = true;
        _videoPlayerController.gameObject.SetActive(true);
        _videoPlayerController.OpenAndPlayVideo(url);
    }

    public void ShowPic(Sprite sprite)
    {
        _isOpen = true;
        _imageViewer.gameObject.SetActive(true);
        _imageViewer.ShowImage(sprite);
    }

    public void OnCloseComplete()
    {
        _isOpen = false;

        if (OnClose != null)
        {
            OnClose();
        }
    }
}
