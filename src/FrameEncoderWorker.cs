/*
 * Encodes captured frames to numbered JPEG files on one or more background threads that share a
 * single lock-guarded queue. The constructor starts the workers at once, and each runs Consume
 * until it meets a null sentinel. Enqueue feeds frames in. Stop lets queued frames finish before
 * the done callback runs, while Cancel discards pending frames and suppresses both callbacks. The
 * first encoding error invokes the failure callback once, clears the queue and shuts every worker
 * down. Both callbacks run on a worker thread while the lock is held.
 */
using JPGEncoder;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class FrameEncoderWorker
{
    private Thread[] _workers;
    private readonly object _locker = new object(); // Lock. 
    /// <summary>
    /// Counts workers that have not yet reached a sentinel; the worker that takes it to zero does
    /// the final completion work.
    /// </summary>
    private int _activeThreads;
    private Queue<BitmapData> _frames;         // Locked Resource. 
    private String _folderName;                // Locked Resource. 
    private String _folderPath;
    private JPGEncoder.JPGEncoder _jpgEncoder;
    private bool _run;
    private bool _cancel;
    private bool _workCompleted;
    private bool _hasError;

    /// <summary>
    /// -1 turns frame dropping off. Otherwise frames with an id below this value may be skipped,
    /// depending on NoChunksRecorder.FrameMatchesDelete.
    /// </summary>
    private int _dropBefore;
    private int _dropCount;
    private Action _onEncodingFailure;
    private Action _onEncodingDone;


    public FrameEncoderWorker(string folderName, string folderPath, int jpgCompression, Action doneAction = null, Action errorAction = null, int workerCount = 1)
    {
        _activeThreads = workerCount;
        _run = true;
        _cancel = false;
        _workCompleted = false;
        _dropCount = 0;
        _dropBefore = -1;
        _folderName = folderName;
        _folderPath = folderPath;
        _jpgEncoder = new JPGEncoder.JPGEncoder(jpgCompression);

        _frames = new Queue<BitmapData>();
        _workers = new Thread[workerCount];
        _onEncodingFailure = errorAction;
        _onEncodingDone = doneAction;


        for (var i = 0; i < workerCount; i++)
        {
            _workers[i] = new Thread(Consume);
            _workers[i].Name = "Thread #" + i;

            _workers[i].Start();
        }
    }

    public string SavePath
    {
        get
        {
            return _folderPath;
        }
    }
    public string SaveName
    {
        get
        {
            return _folderName;
        }
    }
    
    /// <summary>
    /// Written without the lock and read by workers outside it, so the new values only affect
    /// frames that a worker has not yet reached.
    /// </summary>
    public void SetDropFrames(int frameId, int skipCount)
    {
        _dropBefore = frameId;
        _dropCount = skipCount;
        Debug.Log("---- Set dropBefore " + _dropBefore + " , skip " + _dropCount + " from " + Thread.CurrentThread.Name);
    }

    /// <summary>
    /// Sentinels go behind the frames already queued, so those frames are still encoded first. A
    /// frame enqueued after this sits behind a sentinel and is never encoded, because sentinels are
    /// only peeked and never removed.
    /// </summary>
    public void Stop()
    {
        lock (_locker)
        {
            Debug.Log("---- Calling stop from " + Thread.CurrentThread.Name);
            _run = false;
            _cancel = false;
            foreach (var thread in _workers)
            {
                _frames.Enqueue(null);
            }
            Monitor.Pulse(_locker);
        }
    }

    public void Cancel()
    {
        lock (_locker)
        {
            // Once a worker has finished, the callbacks are already spent, so only the waiting and
            // encoder cleanup below are needed.
            if (!_workCompleted)
            {
                _onEncodingFailure = null;
                _onEncodingDone = null;

                _cancel = true;
                _run = false;
                _frames.Clear();
                foreach (var thread in _workers)
                {
                    _frames.Enqueue(null);
                }
                Monitor.Pulse(_locker);
            }
        }
        // Each worker is given at most 100 ms to exit before the encoder is finished, so a long
        // encode may still be running when Finish is called.
        foreach (var thread in _workers)
        {
            thread.Join(100);
        }
        _jpgEncoder.Finish();
        Debug.Log("---- Cleaning up from " + Thread.CurrentThread.Name);
    }

    public void Enqueue(BitmapData frame)
    {
        lock (_locker)
        {
            if (_hasError)
                return;
            _frames.Enqueue(frame);
            Monitor.Pulse(_locker);
        }
    }

    private void Consume()
    {
        for (; ; )
        {
            BitmapData frame;
            lock (_locker)
            {
                while (_frames.Count == 0)
                {
                    Monitor.Wait(_locker);
                }
                // A null is peeked but left in place, so every worker sees the same sentinel.
                // PulseAll wakes the other waiters, since Pulse elsewhere wakes only one.
                frame = _frames.Peek();
                if (frame != null)
                {
                    _frames.Dequeue();
                }
                else
                {
                    Monitor.PulseAll(_locker);
                }
                if (frame == null)
                {
                    if (Interlocked.Decrement(ref _activeThreads) == 0 )
                    {
                        // The _cancel check keeps the done callback from firing after Cancel.
                        if (_onEncodingDone != null && !_cancel)
                        {
                            Debug.Log("---- Invoke Encoding Done!");
                            _onEncodingDone.Invoke();
                        }
                        _onEncodingDone = null;
                        _workCompleted = true;
                        _jpgEncoder.Finish();

                    }
                    Debug.Log("---- EXIT From " + Thread.CurrentThread.Name);
                    break;
                }
            }
            if (_dropBefore != -1 && frame.id < _dropBefore && NoChunksRecorder.FrameMatchesDelete(frame.id, _dropCount))
            {
                continue;
            }

            // D4 pads to at least four digits: id 7 gives video_0007.jpg, while id 12345 gives
            // video_12345.jpg.
            var file = Path.Combine(_folderPath, "video_" + frame.id.ToString("D4") + ".jpg");
            try
            {
                _jpgEncoder.DoEncoding(frame, file);
            }
            catch (Exception e)
            {
                // Set outside the lock. From then on Enqueue rejects new frames.
                _hasError = true;
                Debug.LogError(e);

                lock (_locker)
                {
                    if (_onEncodingFailure != null)
                    {
                        _onEncodingFailure.Invoke();
                    }
                    // Both callbacks are nulled under the lock, so a second failing worker does
                    // nothing and the last exiting worker does not report done.
                    _onEncodingFailure = null;
                    _onEncodingDone = null;

                    _frames.Clear();
                    foreach (var thread in _workers)
                    {
                        _frames.Enqueue(null);
                    }
                    Monitor.Pulse(_locker);
                }
            }
        }
    }

}
