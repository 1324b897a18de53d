// Stand-in for Unity: UnityEngine.WWW — a GET that starts on construction; yielding it waits until
// isDone. Runs through the same transport as UnityWebRequest (real HTTP, file:// from disk, host map).
using System;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private byte[] _bytes = new byte[0];

        public WWW(string url)
        {
            WebTransport.Send(url, "GET", null, null, Finish);
        }

        public bool isDone { get; private set; }
        /// <summary>Null on success; the reason otherwise (also for a status of 400 or more).</summary>
        public string error { get; private set; }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public byte[] bytes
        {
            get { return _bytes; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(_bytes); }
        }

        /// <summary>A new texture holding the decoded body on each read.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D result = new Texture2D(2, 2);
                result.LoadImage(_bytes);
                return result;
            }
        }

        public Texture2D textureNonReadable
        {
            get { return texture; }
        }

        /// <summary>Decodes the body into the given texture, which takes the image's size.</summary>
        public void LoadImageIntoTexture(Texture2D tex)
        {
            tex.LoadImage(_bytes);
        }

        /// <summary>No audio is decoded: an empty clip.</summary>
        public AudioClip GetAudioClip()
        {
            return new AudioClip();
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        public static string UnEscapeURL(string s)
        {
            return WebUtility.UrlDecode(s);
        }

        private void Finish(WebTransport.Response response)
        {
            _bytes = response.Data ?? new byte[0];
            error = response.NetworkError ?? (response.Code >= 400 ? response.Code + " " + response.Reason : null);
            isDone = true;
        }

        public void Dispose()
        {
        }
    }
}
