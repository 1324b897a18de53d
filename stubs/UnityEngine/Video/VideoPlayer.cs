// Stand-in for Unity: UnityEngine.Video.VideoPlayer — a clock-driven player; nothing is decoded or shown.
// Every video, whatever its url, is 300 frames at 30 frames per second, i.e. 10 s. A prepare (Prepare, or Play on an
// unprepared player) completes at the start of the next frame with prepareCompleted; from then on the
// clock advances by Time.deltaTime each frame while playing, on an active and enabled player. At the end
// loopPointReached is raised and playback stops on the last frame. Setting frame seeks; seekCompleted
// follows on the next frame. Stop rewinds and unprepares.
using System;
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        private const ulong VideoFrameCount = 300;
        private const float VideoFrameRate = 30f;

        private static readonly List<VideoPlayer> _tracked = new List<VideoPlayer>();
        private readonly Dictionary<ushort, AudioSource> _audioSources = new Dictionary<ushort, AudioSource>();
        private string _url;
        private bool _preparing;
        private bool _seeking;
        private double _time;

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event EventHandler seekCompleted;

        /// <summary>Setting another url stops the player.</summary>
        public string url
        {
            get { return _url; }
            set
            {
                if (_url != value)
                {
                    Stop();
                    _url = value;
                }
            }
        }

        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        /// <summary>0 until prepared.</summary>
        public ulong frameCount => isPrepared ? VideoFrameCount : 0;
        /// <summary>0 until prepared.</summary>
        public float frameRate => isPrepared ? VideoFrameRate : 0f;

        /// <summary>The frame the clock is on; setting it seeks there.</summary>
        public long frame
        {
            get
            {
                long current = (long)Math.Floor(_time * frameRate + 1e-6);
                return frameCount == 0 ? 0 : Math.Min(current, (long)frameCount - 1);
            }
            set
            {
                long last = frameCount == 0 ? 0 : (long)frameCount - 1;
                _time = frameRate == 0f ? 0 : Math.Clamp(value, 0, last) / (double)frameRate;
                _seeking = true;
                Track();
            }
        }

        public void Prepare()
        {
            if (!isPrepared && !string.IsNullOrEmpty(_url))
            {
                _preparing = true;
                Track();
            }
        }

        public void Play()
        {
            isPlaying = true;
            Prepare();
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
            isPrepared = false;
            _preparing = false;
            _seeking = false;
            _time = 0;
            _tracked.Remove(this);
        }

        public AudioSource GetTargetAudioSource(ushort trackIndex)
        {
            _audioSources.TryGetValue(trackIndex, out AudioSource source);
            return source;
        }

        /// <summary>The AudioSource that plays a track (the scene sets it; VideoMuteButton needs track 0's).</summary>
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
            _audioSources[trackIndex] = source;
        }

        private void Track()
        {
            if (!_tracked.Contains(this))
            {
                _tracked.Add(this);
            }
        }

        /// <summary>Host.BeforeUpdate: finishes prepares and seeks, advances the clocks.</summary>
        internal static void Tick()
        {
            foreach (VideoPlayer player in _tracked.ToArray())
            {
                if (player == null)
                {
                    _tracked.Remove(player);
                }
                else if (player.enabled && player.gameObject.activeInHierarchy)
                {
                    player.Advance(Time.deltaTime);
                }
            }
        }

        internal static void Clear()
        {
            _tracked.Clear();
        }

        private void Advance(float deltaTime)
        {
            if (_preparing)
            {
                _preparing = false;
                isPrepared = true;
                prepareCompleted?.Invoke(this);
                return;
            }
            if (_seeking)
            {
                _seeking = false;
                seekCompleted?.Invoke(this);
            }
            if (!isPlaying || !isPrepared)
            {
                return;
            }
            double length = frameCount / (double)frameRate;
            _time += deltaTime;
            if (_time >= length)
            {
                _time = length;
                isPlaying = false;
                loopPointReached?.Invoke(this);
            }
        }
    }
}
