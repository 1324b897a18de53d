/*
 * Wraps a UnityWebRequest that POSTs a UTF-8 encoded string body and buffers the reply, tagged
 * with an index the caller supplies; construct it, then call Send to start it.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace FrostweepGames.Plugins.GoogleCloud.Vision
{
    public class NetworkRequest
	{
		public long netPacketIndex;
		public UnityWebRequest request;

		public NetworkRequest(string uri, string data, long index)
		{
			netPacketIndex = index;

			request = new UnityWebRequest(uri, "POST");
			request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(data));
			request.downloadHandler = new DownloadHandlerBuffer();
			request.SetRequestHeader("Content-Type", "application/text");
		}

		public void Send()
		{
			request.Send();
		}
	}
}
