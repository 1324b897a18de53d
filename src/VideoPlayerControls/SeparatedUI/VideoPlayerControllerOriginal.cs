/*
 * Wraps a Unity VideoPlayer and turns its state into events for a separate view. Each Update
 * publishes the play/pause state and, while no seek is pending, the current time in seconds and
 * frames. Readiness is tracked across frames, so OnVideoBecameReady fires once per enable, one
 * Update after isPrepared first reads true. A seek runs as StartSeek, which pauses and remembers
 * the prior state, then StopSeek, which jumps to a normalized position, raises OnBufferingStarted
 * and waits for seekCompleted to raise OnBufferingDone. The end of playback is forwarded from
 * loopPointReached as OnVideoEnded.
 */
using System;
using UnityEngine;
using UnityEngine.Video;

namespace VideoPlayerControls.SeparatedUI
{
	public class VideoPlayerControllerOriginal : MonoBehaviour
	{

		[SerializeField] private VideoPlayer _player;

		// Getters
		public VideoPlayer Player
		{
			get { return this._player; }
			set { this._player = value; }
		}

		/** Status flags **/
		public bool IsSeeking { get; private set; } = false;
		/// <summary>
		/// StartSeek captures this so that StopSeek resumes playback only if the video was playing
		/// when the drag began.
		/// </summary>
		public bool IsPausedBeforeSeek { get; private set; } = false;
		public ulong VideoDurationInFrames => this._player.frameCount;
		/// <summary>
		/// This is a float division: 300 frames at 30 fps gives 10.0 seconds.
		/// </summary>
		public float VideoDurationInSeconds => (float)this._player.frameCount / this._player.frameRate;
		public long CurrentPositionInFrames {
			get { return this._player.frame; }
			set { this._player.frame = value; }
		}
		public float CurrentPositionInSeconds {
			// A long frame is divided by a float rate, so the result keeps its fraction: frame 75
			// at 30 fps reads as 2.5.
			get { return (this._player.frame / this._player.frameRate); }
			// The cast truncates toward zero: 2.55 s at 30 fps is 76.5, stored as frame 76.
			set { this._player.frame = (long)(value * this._player.frameRate); }
		}
		public float FrameRate => this.VideoReady ? this._player.frameRate : 30.0f;
		public bool VideoReady => this._player != null && this._player.isPrepared;
		/// <summary>
		/// A missing player counts as not paused, while any prepared but non-playing state,
		/// including stopped, counts as paused.
		/// </summary>
		public bool IsPaused => this._player != null && !this._player.isPlaying;

		public string PlayURL
		{
			get { return this.Player.url; }
			set
			{
				// The displayed times are cleared to zero before the new source is assigned, so
				// the labels do not keep the old video's position.
				this.UpdateTimes(0, 0);
				this.Player.url = value;
			}
		}

		/** Buffering **/
		private bool _isBuffering = false;

		// Internal Seek Status
		private int _seekFrame = -1;

		// Video Status
		private bool _wasVideoReady = false;

		/// <summary>
		/// Set on the first Update that sees the video ready and consumed on the next, which delays
		/// OnVideoBecameReady by one frame.
		/// </summary>
		private bool _fireVideoReady = false;

		// Modification Delegates
		public event Action OnVideoBecameReady;
		public event Action OnVideoEnded;
		public event Action OnUpdatePlayPause;
		public event Action<float, long> OnUpdateTimes;
		public event Action<long> OnUpdateFrameSeek;
		public event Action OnBufferingDone;
		public event Action OnBufferingStarted;

		private void OnEnable()
		{
			// Resetting both flags makes OnVideoBecameReady fire again after every re-enable, even
			// if the player stayed prepared.
			this._wasVideoReady = false;
			this._fireVideoReady = false;
			this._player.loopPointReached += this.NotifyVideoEnd;
			// OnDisable dropped the handler of a pending seek, so that seek ends here.
			if (this._seekFrame != -1)
			{
				this.OnSeekCompleted(this._player);
			}
		}

		private void OnDisable()
		{
			// Mirrors OnEnable, so repeated enable cycles do not stack loopPointReached handlers.
			this._player.loopPointReached -= this.NotifyVideoEnd;
			this._player.seekCompleted -= this.OnSeekCompleted;
		}



		private void Update()
		{
			// If we just started playing, perform certain first-run operations
			if (this.VideoReady)
			{
				// This check runs before the _wasVideoReady check, so the event goes out on the
				// Update after readiness was first seen.
				if (this._fireVideoReady)
				{
					// Update scrubber and time
					this.VideoBecameReady();
					this._fireVideoReady = false;
				}

				if (!this._wasVideoReady)
				{
					this._fireVideoReady = true;
				}

				// While dragging or waiting for seekCompleted the clock still reports the old
				// frame, so the times stay at the values DoVideoSeek published.
				if (!this.IsSeeking && this._seekFrame == -1)
				{
					// Only update the times if we were playing the video within the timeframe, NOT seeking
					this.UpdateTimes(this.CurrentPositionInSeconds, this.CurrentPositionInFrames);
					this._seekFrame = -1;
				}
			}

			// Raised on every Update, ready or not, so listeners can keep the play and pause
			// buttons in step.
			this.UpdatePlayPause();
			// Stored last so that the next Update can detect a not-ready to ready transition.
			this._wasVideoReady = this.VideoReady;
		}

		private void VideoBecameReady()
		{
			if (this.OnVideoBecameReady != null)
			{
				this.OnVideoBecameReady();
			}
		}

		private void UpdatePlayPause()
		{
			if (this.OnUpdatePlayPause != null)
			{
				this.OnUpdatePlayPause();
			}
		}

		private void UpdateTimes(float currentPositionInSeconds, long currentPositionInFrames)
		{
			if (this.OnUpdateTimes != null)
			{
				this.OnUpdateTimes(currentPositionInSeconds, currentPositionInFrames);
			}
		}

		public void Stop()
		{
			this.Player.Stop();
		}

		public void Pause()
		{
			this.Player.Pause();
		}

		public void OnPlayPause()
		{
			bool paused = this.IsPaused;
			// Any non-playing state, including stopped, leads to Play.
			if (paused)
			{
				this.Player.Play();
			}
			else
			{
				this.Player.Pause();
			}
		}

		public void StartSeek(float normalizedPosition)
		{
			// Before preparation there is no frame count to scale the position against, so the
			// seek is ignored.
			if (!this.VideoReady)
			{
				return;
			}
			this.IsSeeking = true;
			// A completion from an earlier seek is no longer handled during the drag; DoVideoSeek
			// subscribes again when the drag ends.
			this._player.seekCompleted -= this.OnSeekCompleted;
			// Recorded before the Pause below, which would otherwise make it always read true.
			this.IsPausedBeforeSeek = this.IsPaused;
			this.Player.Pause();
		}

		public void StopSeek(float normalizedPosition)
		{
			if (!this.VideoReady)
			{
				return;
			}
			this.DoVideoSeek(normalizedPosition);
			if (!this.IsPausedBeforeSeek)
			{
				this.Player.Play();
			}

			// Cleared last; Update still holds the times until seekCompleted resets _seekFrame.
			this.IsSeeking = false;
		}

		// After we release the scroll bar, we must wait for the operation to complete
		private void DoVideoSeek(float normalizedPosition)
		{
			// We will convert from [0f, 1f] to actual video time
			int frame = (int)((float)this.VideoDurationInFrames * normalizedPosition);
			// Example: normalized 0.5 over 300 frames gives frame 150, published as 5.0 s at 30
			// fps.
			this.CurrentPositionInFrames = frame;
			// Remember the target frame until the seek operation completes
			// This will override what the clock sets...
			this._seekFrame = frame;

			float seconds = this._seekFrame / this._player.frameRate;
			this.UpdateTimes(seconds, this._seekFrame);

			// Removing the handler first keeps a single subscription even when several seeks
			// happen before one completes, because removing an absent handler does nothing.
			this._player.seekCompleted -= this.OnSeekCompleted;
			this._player.seekCompleted += this.OnSeekCompleted;

			// Only the first of overlapping seeks raises OnBufferingStarted; OnSeekCompleted
			// clears the flag.
			if (!this._isBuffering)
			{
				this._isBuffering = true;
				if (this.OnBufferingStarted != null)
				{
					this.OnBufferingStarted();
				}
			}
		}

		private void OnSeekCompleted(VideoPlayer source)
		{
			// The handler unsubscribes itself, so later seekCompleted callbacks are ignored until
			// the next DoVideoSeek.
			this._player.seekCompleted -= this.OnSeekCompleted;
			// Clearing the pending frame lets Update resume publishing the playback position.
			this._seekFrame = -1;

			if (this._isBuffering)
			{
				this._isBuffering = false;
				if (this.OnBufferingDone != null)
				{
					this.OnBufferingDone();
				}
			}
		}

		private void NotifyVideoEnd(VideoPlayer source)
		{
			if (this.OnVideoEnded != null)
			{
				this.OnVideoEnded();
			}
		}
	}
}
