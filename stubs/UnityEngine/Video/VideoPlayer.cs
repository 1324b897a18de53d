// Stand-in for Unity: UnityEngine.Video.VideoPlayer — a clock-driven player; nothing is decoded or shown.
// A prepare (Prepare, or Play on an unprepared player) completes at the start of the next frame with
// prepareCompleted, once the system's `ffprobe` has read the clip's frame count and frame rate from its
// file or URL (host names mapped as Host.HostMap says); a clip it cannot read is never prepared. From
// then on the clock advances by Time.deltaTime each frame while playing, on an active and enabled
// player. At the end loopPointReached is raised and playback stops on the last frame. Setting frame
// seeks; seekCompleted follows on the next frame. Stop rewinds and unprepares.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        private static readonly List<VideoPlayer> _tracked = new List<VideoPlayer>();
        private readonly Dictionary<ushort, AudioSource> _audioSources = new Dictionary<ushort, AudioSource>();
        private string _url;
        private bool _preparing;
        private bool _seeking;
        private double _time;
        private ulong _frameCount;
        private float _frameRate;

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
        public ulong frameCount => isPrepared ? _frameCount : 0;
        /// <summary>0 until prepared.</summary>
        public float frameRate => isPrepared ? _frameRate : 0f;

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

        /// <summary>Reads the clip's frame count and frame rate with ffprobe; false when it cannot.</summary>
        private bool Probe()
        {
            string source = _url.StartsWith("http") ? Networking.WebTransport.Map(new Uri(_url), Host.HostMap).ToString() : _url;
            ProcessStartInfo start = new ProcessStartInfo("ffprobe")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            foreach (string argument in new[] { "-v", "error", "-select_streams", "v:0", "-show_entries", "stream=r_frame_rate,nb_frames", "-of", "csv=p=0", source })
            {
                start.ArgumentList.Add(argument);
            }
            string output;
            using (Process process = Process.Start(start))
            {
                process.BeginErrorReadLine();
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
            }
            // One line: the frame rate as a fraction, then the frame count, e.g. "30000/1001,90".
            string[] fields = output.Trim().Split('/', ',');
            if (fields.Length != 3 || !float.TryParse(fields[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float rate)
                || !float.TryParse(fields[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float per) || !ulong.TryParse(fields[2], out _frameCount))
            {
                return false;
            }
            _frameRate = rate / per;
            return _frameRate > 0f;
        }

        private void Advance(float deltaTime)
        {
            if (_preparing)
            {
                _preparing = false;
                isPrepared = Probe();
                if (isPrepared)
                {
                    prepareCompleted?.Invoke(this);
                }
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
