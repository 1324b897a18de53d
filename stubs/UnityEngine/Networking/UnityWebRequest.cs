// Stand-in for Unity: UnityEngine.Networking — UnityWebRequest, its async operation, the download and
// upload handlers and UnityWebRequestTexture. The request runs through WebTransport; the results and
// isDone are set on the main thread, then the operation completes (a waiting coroutine resumes).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private readonly List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();
        private readonly string _url;
        private readonly string _method;
        private UnityWebRequestAsyncOperation _operation;
        private bool _disposed;

        public UnityWebRequest(string url, string method)
        {
            _url = url;
            _method = method;
        }

        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool isDone { get; private set; }
        /// <summary>No response came: unknown host, no connection, missing file or timeout.</summary>
        public bool isNetworkError { get; private set; }
        /// <summary>Why no response came, or the status line of a response with a status of 400 or more; else null.</summary>
        public string error { get; private set; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public void SetRequestHeader(string name, string value)
        {
            _headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent.");
            }
            _operation = new UnityWebRequestAsyncOperation();
            WebTransport.Send(_url, _method, uploadHandler?.data, _headers, Finish);
            return _operation;
        }

        /// <summary>The older name of <see cref="SendWebRequest"/>.</summary>
        public UnityWebRequestAsyncOperation Send()
        {
            return SendWebRequest();
        }

        private void Finish(WebTransport.Response response)
        {
            if (!_disposed)
            {
                isNetworkError = response.NetworkError != null;
                error = isNetworkError ? response.NetworkError : response.Code >= 400 ? "HTTP/1.1 " + response.Code + " " + response.Reason : null;
                downloadHandler?.Receive(response.Data);
                isDone = true;
            }
            _operation.Complete();
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
        }
    }

    public abstract class DownloadHandler
    {
        /// <summary>The received body; null until a response came.</summary>
        public byte[] data { get; private set; }

        /// <summary>The body as UTF-8 text.</summary>
        public string text
        {
            get { return data == null ? null : Encoding.UTF8.GetString(data); }
        }

        /// <summary>Called on the main thread with the body (null when no response came).</summary>
        internal virtual void Receive(byte[] body)
        {
            data = body;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    /// <summary>Decodes the body (PNG or JPEG) into a new Texture2D; null when it is no image.</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        internal override void Receive(byte[] body)
        {
            base.Receive(body);
            if (body == null)
            {
                return;
            }
            Texture2D decoded = new Texture2D(2, 2);
            texture = decoded.LoadImage(body) ? decoded : null;
        }
    }

    public abstract class UploadHandler
    {
        public byte[] data { get; protected set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }
}
