/*
 * Drives the player UI from a VideoPlayerController and a VideoScrubController. Button clicks go
 * to the controller's OnPlayPause, and the controller's events update the time labels, the
 * scrubber, the play/pause buttons and a buffering preloader. Scrub pointer events only show, fade
 * and refresh a seek-time hint. The slider works in frames, and its maximum is set to the frame
 * count when the video becomes ready. OnEnable and OnDisable add and remove the same listeners, so
 * enable cycles do not stack them.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace VideoPlayerControls.SeparatedUI
{
	/// <summary>
	/// VideoPlayerView.
	/// It is responsible for the view
	/// , 
	/// as well as interactivity (Play, Pause, Seek)
	/// </summary>
	public class VideoPlayerView : MonoBehaviour
	{

		[Header("Controllers")]
		[SerializeField] private VideoPlayerController _controller;
		[SerializeField] private VideoScrubController _scrubController;


		public RectTransform _videoPanel;

		[Header("Video Plane")]
		public RawImage _videoPlane;

		[Header("Time")]
		[SerializeField] private TextMeshProUGUI _currentTime;
		[SerializeField] private TextMeshProUGUI _totalTime;
		[SerializeField] private TextMeshProUGUI _seekTime;

		[Header("Play Pause")]
		[SerializeField] private Button _playButton;
		[SerializeField] private Button _pauseButton;

		[Header("Scrubber")]
		[SerializeField] private Slider _videoScrubber;

		[Header("Animation")]
		[SerializeField] private CanvasGroup _scrubTimeCanvasGroup;

		[Header("Loading")]
		public GameObject _bufferingPreloader;

		private bool _isPointerOver;

		[SerializeField]
		public RectTransform _controlRect;

		/// <summary>
		/// An identity object used as the DOTween id, so that Kill stops only this view's fades.
		/// </summary>
		private object _tweenId = new object();

		/// <summary>
		/// False while the scrub handle is held, so leaving the slider mid-drag keeps the seek-time
		/// hint visible.
		/// </summary>
		private bool _hideOnExit = true;

		private void OnEnable()
		{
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
			// The seek-time hint starts hidden and is faded in only by hover.
			this._scrubTimeCanvasGroup.alpha = 0;
		}

		private void OnPlayPause()
		{
			this._controller.OnPlayPause();
		}

		private void OnVideoBecameReady()
		{
			// The slider works in frames, matching the frame values that OnUpdateTimes writes to
			// it.
			this._videoScrubber.maxValue = this._controller.VideoDurationInFrames;
			this._totalTime.text = this.FormatTime(this._controller.VideoDurationInSeconds);

			// Clears any preloader left on screen once a video is ready.
			this.ShowBuffering(false);
		}

		private void OnUpdatePlayPause()
		{
			// During a seek the buttons follow the state from before the drag rather than
			// IsPaused.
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
			// The hint label also tracks playback, so it shows the current time when hover reveals
			// it outside a drag.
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
			// Stops OnHighlightExit from hiding the hint while the handle is held.
			this._hideOnExit = false;
			this.UpdateSeekTime(sliderNormalizedValue);
		}

		// Ok finished dragging, move the video view to the right place
		private void OnEndSeek(float sliderNormalizedValue)
		{
			this._hideOnExit = true;
			// An exit during the drag was ignored, so the hint is hidden here if the pointer has
			// already left the slider.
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
			// Killing the running fade first keeps an earlier fade-in from finishing after a
			// fade-out has started.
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
				// Example: 0.25 of 3600 frames at 30 fps is 30 s, shown as 00:30.
				this._seekTime.SetText(this.FormatTime((normalizedSliderValue * this._controller.VideoDurationInFrames) / this._controller.FrameRate));
			}
		}

		// Format a time as a string
		private string FormatTime(float sec)
		{
			// The cast applies to sec before the division: 3725.4 s gives 3725 / 60 = 62 minutes
			// and 5.4 remaining seconds.
			int intSec = (int)sec / 60;
			sec %= 60;

			// 62 minutes become 1 hour and 2 minutes, so 3725.4 s formats as 01:02:05.
			int hour = intSec / 60;
			intSec %= 60;
			if (hour > 0)
			{
				return string.Format("{0:00}:{1:00}:{2:00}", hour, intSec, (int)sec);
			}
			// Under an hour only minutes and seconds are shown: 125 s gives 02:05.
			return string.Format("{0:00}:{1:00}", intSec, (int)sec);
		}

	}
}
