/*
 * Binds the player UI to a VideoPlayerControllerOriginal and a VideoScrubController. Play and
 * pause clicks are forwarded to the controller. Its events fill the time labels, size and move the
 * frame-based scrubber, swap the play and pause buttons, and toggle the buffering preloader. The
 * video plane stays black from enable until the controller reports readiness, then turns white.
 * Scrub pointer events only drive a fading seek-time hint, and listeners are added in OnEnable and
 * removed in the same set in OnDisable.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace VideoPlayerControls.SeparatedUI
{
	public class VideoPlayerViewOriginal : MonoBehaviour
	{

		[Header("Controllers")]
		[SerializeField]
		private VideoPlayerControllerOriginal _controller;
		[SerializeField]
		private VideoScrubController _scrubController;

		[Header("Video Plane")]
		[SerializeField]
		private RawImage _videoPlane;

		[Header("Time")]
		[SerializeField]
		private TextMeshProUGUI _currentTime;
		[SerializeField]
		private TextMeshProUGUI _totalTime;
		[SerializeField]
		private TextMeshProUGUI _seekTime;

		[Header("Play Pause")]
		[SerializeField]
		private Button _playButton;
		[SerializeField]
		private Button _pauseButton;

		[Header("Scrubber")]
		[SerializeField]
		private Slider _videoScrubber;

		[Header("Animation")]
		[SerializeField]
		private CanvasGroup _scrubTimeCanvasGroup;

		[Header("Loading")]
		[SerializeField]
		private GameObject _bufferingPreloader;

		private bool _isPointerOver;

		/// <summary>
		/// Serves as the DOTween id, so Kill targets only fades that this view started.
		/// </summary>
		private object _tweenId = new object();

		/// <summary>
		/// Held false during a drag, so pointer exit does not hide the hint until the handle is
		/// released.
		/// </summary>
		private bool _hideOnExit = true;

		private void OnEnable()
		{
			// Blank the video plane until the video is ready
			this._videoPlane.color = Color.black;

			this._playButton.onClick.AddListener(this.OnPlayPause);
			this._pauseButton.onClick.AddListener(this.OnPlayPause);
			this._controller.OnVideoBecameReady += this.OnVideoBecameReady;
			this._controller.OnUpdatePlayPause += this.OnUpdatePlayPause;
			this._controller.OnUpdateTimes += this.OnUpdateTimes;
			this._controller.OnBufferingStarted += this.OnBufferingStarted;
			this._controller.OnBufferingDone += this.OnBufferingDone;

			this._scrubController.OnHighlightEnter.AddListener(this.OnHighlightEnter);
			this._scrubController.OnHighlightExit.AddListener(this.OnHighlightExit);
			this._scrubController.OnStartSeek.AddListener(this.OnStartSeek);
			this._scrubController.OnSeek.AddListener(this.OnScrubUpdateSeek);
			this._scrubController.OnEndSeek.AddListener(this.OnEndSeek);
		}

		private void OnDisable()
		{
			this._playButton.onClick.RemoveListener(this.OnPlayPause);
			this._pauseButton.onClick.RemoveListener(this.OnPlayPause);
			this._controller.OnVideoBecameReady -= this.OnVideoBecameReady;
			this._controller.OnUpdatePlayPause -= this.OnUpdatePlayPause;
			this._controller.OnUpdateTimes -= this.OnUpdateTimes;
			this._controller.OnBufferingStarted -= this.OnBufferingStarted;
			this._controller.OnBufferingDone -= this.OnBufferingDone;

			this._scrubController.OnHighlightEnter.RemoveListener(this.OnHighlightEnter);
			this._scrubController.OnHighlightExit.RemoveListener(this.OnHighlightExit);
			this._scrubController.OnStartSeek.RemoveListener(this.OnStartSeek);
			this._scrubController.OnSeek.RemoveListener(this.OnScrubUpdateSeek);
			this._scrubController.OnEndSeek.RemoveListener(this.OnEndSeek);
		}

		private void Start()
		{
			// The hint is invisible at start and appears only on hover.
			this._scrubTimeCanvasGroup.alpha = 0;
		}

		private void OnPlayPause()
		{
			this._controller.OnPlayPause();
		}

		private void OnVideoBecameReady()
		{
			// Enable video plane
			this._videoPlane.color = Color.white;

			// The maximum is in frames, the same unit as the slider values that OnUpdateTimes
			// sets.
			this._videoScrubber.maxValue = this._controller.VideoDurationInFrames;
			this._totalTime.text = this.FormatTime(this._controller.VideoDurationInSeconds);

			// Covers a preloader still showing when readiness arrives.
			this.ShowBuffering(false);
		}

		private void OnUpdatePlayPause()
		{
			// StartSeek pauses the player, so IsPaused would show the play button mid-drag; the
			// state from before the drag keeps the buttons steady.
			if (this._controller.IsSeeking)
			{
				this._pauseButton.gameObject.SetActive(!this._controller.IsPausedBeforeSeek);
				this._playButton.gameObject.SetActive(this._controller.IsPausedBeforeSeek);
			}
			else
			{
				// Until the video is ready, only the play button is shown.
				this._pauseButton.gameObject.SetActive(this._controller.VideoReady && !this._controller.IsPaused);
				this._playButton.gameObject.SetActive(!this._controller.VideoReady || this._controller.IsPaused);
			}
		}

		private void OnUpdateTimes(float currentPositionInSeconds, long currentPositionInFrames)
		{
			string temp = this.FormatTime(currentPositionInSeconds);
			this._currentTime.text = temp;
			// Keeps the hint in sync with playback, so hovering outside a drag shows the current
			// time.
			this._seekTime.text = temp;
			this._videoScrubber.value = currentPositionInFrames;
		}

		// On drag of the slider, move to seek time (normalized)
		private void OnScrubUpdateSeek(float sliderNormalizedValue)
		{
			this.UpdateSeekTime(sliderNormalizedValue);
		}

		// On down of slider handle, start to show the current seek time
		private void OnStartSeek(float sliderNormalizedValue)
		{
			// Prevents OnHighlightExit from hiding the hint while the handle is held.
			this._hideOnExit = false;
			this.UpdateSeekTime(sliderNormalizedValue);
		}

		// Ok finished dragging, move the video view to the right place
		private void OnEndSeek(float sliderNormalizedValue)
		{
			this._hideOnExit = true;
			// An exit during the drag was skipped, so the hint is hidden here if the pointer is
			// already outside.
			if (!this._isPointerOver)
			{
				this.ShowSeekHint(false);
			}
		}

		private void OnBufferingDone()
		{
			this.ShowBuffering(false);
		}

		private void OnBufferingStarted()
		{
			// The controller raises this when a seek starts waiting for seekCompleted.
			this.ShowBuffering(true);
		}

		private void OnHighlightEnter()
		{
			this._isPointerOver = true;
			this.ShowSeekHint(true);
		}

		private void OnHighlightExit()
		{
			this._isPointerOver = false;
			if (!this._hideOnExit)
			{
				return;
			}
			this.ShowSeekHint(false);
		}

		// We will fade the seek time in slowly
		private void ShowSeekHint(bool show)
		{
			// The running fade is killed first, so a fade-in cannot complete after a fade-out
			// begins.
			DOTween.Kill(this._tweenId);
			const float duration = 0.2f;
			this._scrubTimeCanvasGroup.DOFade(show ? 1 : 0, duration).SetId(this._tweenId);
		}


		// We will display the preloader to show that the video is paused to load
		private void ShowBuffering(bool show)
		{
			this._bufferingPreloader.SetActive(show);
		}

		// Updatee the seek time indicator with normalized value
		private void UpdateSeekTime(float normalizedSliderValue)
		{
			if (this._seekTime != null)
			{
				// Example: 0.5 of 1800 frames at 30 fps is 30 s, shown as 00:30.
				this._seekTime.SetText(this.FormatTime((normalizedSliderValue * this._controller.VideoDurationInFrames) / this._controller.FrameRate));
			}
		}

		// Format a time as a string
		private string FormatTime(float sec)
		{
			// sec is cast before dividing: 4000 s gives 66 minutes with 40 seconds left.
			int intSec = (int)sec / 60;
			sec %= 60;

			// 66 minutes split into 1 hour and 6 minutes, so 4000 s formats as 01:06:40.
			int hour = intSec / 60;
			intSec %= 60;
			if (hour > 0)
			{
				return string.Format("{0:00}:{1:00}:{2:00}", hour, intSec, (int)sec);
			}
			// Under an hour the hour field is dropped: 59 s gives 00:59.
			return string.Format("{0:00}:{1:00}", intSec, (int)sec);
		}

	}
}
