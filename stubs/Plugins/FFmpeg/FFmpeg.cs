// Replacement for the FFmpeg plug-in: hands each command on to the system's `ffmpeg` program and
// reports to the handler on the main thread (queued to the next frame with Host.RunOnMainThread).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using UnityEngine;

namespace FFmpeg
{
    public interface IFFmpegHandler
    {
        void OnStart();
        void OnProgress(string msg);
        void OnFailure(string msg);
        void OnSuccess(string msg);
        void OnFinish();
    }

    public static class FFmpegParser
    {
        /// <summary>Receives the callbacks of the commands started after it is set.</summary>
        public static IFFmpegHandler Handler;
    }

    public static class FFmpegCommands
    {
        private static readonly List<Process> _running = new List<Process>();
        private static int _generation;

        static FFmpegCommands()
        {
            Host.Cleared += Stop;
        }

        /// <summary>
        /// Runs `ffmpeg` with these arguments on a worker thread: OnStart, OnProgress per output line,
        /// OnSuccess or OnFailure (with the whole output) by exit code, then OnFinish.
        /// </summary>
        public static void DirectInput(string arguments)
        {
            IFFmpegHandler handler = FFmpegParser.Handler;
            int generation = _generation;
            Action<Action<IFFmpegHandler>> post = call => Host.RunOnMainThread(() =>
            {
                if (handler != null && generation == _generation)
                {
                    call(handler);
                }
            });
            post(h => h.OnStart());
            new Thread(() => Run(arguments, post)) { IsBackground = true, Name = "ffmpeg" }.Start();
        }

        private static void Run(string arguments, Action<Action<IFFmpegHandler>> post)
        {
            StringBuilder output = new StringBuilder();
            DataReceivedEventHandler onLine = (sender, e) =>
            {
                if (e.Data != null)
                {
                    lock (output)
                    {
                        output.AppendLine(e.Data);
                    }
                    post(h => h.OnProgress(e.Data));
                }
            };
            int exitCode;
            try
            {
                ProcessStartInfo info = new ProcessStartInfo("ffmpeg", arguments)
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                using (Process process = new Process { StartInfo = info })
                {
                    process.OutputDataReceived += onLine;
                    process.ErrorDataReceived += onLine;
                    process.Start();
                    lock (_running)
                    {
                        _running.Add(process);
                    }
                    process.StandardInput.Close();
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                    process.WaitForExit();
                    lock (_running)
                    {
                        _running.Remove(process);
                    }
                    exitCode = process.ExitCode;
                }
            }
            catch (Exception e)
            {
                output.AppendLine(e.Message);
                exitCode = -1;
            }
            string text = output.ToString();
            if (exitCode == 0)
            {
                post(h => h.OnSuccess(text));
            }
            else
            {
                post(h => h.OnFailure(text));
            }
            post(h => h.OnFinish());
        }

        /// <summary>On Host.Reset: kills the commands still running and drops their callbacks.</summary>
        private static void Stop()
        {
            Interlocked.Increment(ref _generation);
            lock (_running)
            {
                foreach (Process process in _running)
                {
                    try
                    {
                        process.Kill();
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
            }
        }
    }
}
