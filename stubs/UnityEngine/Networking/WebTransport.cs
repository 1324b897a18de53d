// Stand-in for Unity: the transport under UnityWebRequest and WWW (not a Unity API).
// Real HTTP through one shared HttpClient on the thread pool; file:// URLs are read from disk.
// Host.HostMap sends requests for the listed host names to a local base URL (scheme, host and port
// replaced, path and query kept). Results are handed back on the main thread (Host.RunOnMainThread);
// those of requests sent before Host.Reset are dropped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal static class WebTransport
    {
        internal sealed class Response
        {
            public long Code;
            public string Reason;
            public byte[] Data;
            /// <summary>Set when no response came (no host, no connection, no file, timeout).</summary>
            public string NetworkError;
        }

        private static readonly HttpClient _client = new HttpClient(new SocketsHttpHandler
        {
            ConnectTimeout = TimeSpan.FromSeconds(5),
        })
        {
            Timeout = TimeSpan.FromSeconds(20),
        };

        private static int _generation;

        /// <summary>Drops the results of the requests still running.</summary>
        internal static void Clear()
        {
            Interlocked.Increment(ref _generation);
        }

        /// <summary>Starts the request; <paramref name="done"/> runs on the main thread at the start of a later frame.</summary>
        internal static void Send(string url, string method, byte[] body, List<KeyValuePair<string, string>> headers, Action<Response> done)
        {
            int generation = _generation;
            string hostMap = Host.HostMap;
            Task.Run(async () =>
            {
                Response response = await Fetch(url, hostMap, method, body, headers);
                Host.RunOnMainThread(() =>
                {
                    if (generation == _generation)
                    {
                        done(response);
                    }
                });
            });
        }

        private static async Task<Response> Fetch(string url, string hostMap, string method, byte[] body, List<KeyValuePair<string, string>> headers)
        {
            Response response = new Response();
            try
            {
                if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    string path = "/" + Uri.UnescapeDataString(url.Substring(5)).TrimStart('/');
                    response.Data = await File.ReadAllBytesAsync(path);
                    return response;
                }
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), Map(new Uri(url), hostMap)))
                {
                    if (body != null)
                    {
                        request.Content = new ByteArrayContent(body);
                    }
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> header in headers)
                        {
                            if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                            {
                                request.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                            }
                        }
                    }
                    using (HttpResponseMessage reply = await _client.SendAsync(request))
                    {
                        response.Code = (long)reply.StatusCode;
                        response.Reason = reply.ReasonPhrase;
                        response.Data = await reply.Content.ReadAsByteArrayAsync();
                    }
                }
            }
            catch (OperationCanceledException)
            {
                response.NetworkError = "Request timeout";
            }
            catch (IOException)
            {
                response.NetworkError = "Cannot connect to destination host";
            }
            catch (HttpRequestException e)
            {
                bool unknownHost = e.InnerException is SocketException s && s.SocketErrorCode == SocketError.HostNotFound;
                response.NetworkError = unknownHost ? "Cannot resolve destination host" : "Cannot connect to destination host";
            }
            catch (Exception e)
            {
                response.NetworkError = e.Message;
            }
            return response;
        }

        /// <summary>"host1,host2=http://127.0.0.1:5080[;...]": a listed host gets the base URL's scheme, host and port.</summary>
        internal static Uri Map(Uri uri, string hostMap)
        {
            if (string.IsNullOrEmpty(hostMap))
            {
                return uri;
            }
            foreach (string group in hostMap.Split(';'))
            {
                int equals = group.IndexOf('=');
                if (equals < 0)
                {
                    continue;
                }
                foreach (string name in group.Substring(0, equals).Split(','))
                {
                    if (string.Equals(name.Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
                    {
                        Uri target = new Uri(group.Substring(equals + 1).Trim());
                        return new Uri(target.GetLeftPart(UriPartial.Authority) + uri.PathAndQuery);
                    }
                }
            }
            return uri;
        }
    }
}
