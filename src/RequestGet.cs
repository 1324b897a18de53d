/*
 * Sends one GET request per instance through UnityWebRequest. The constructor starts it at once as
 * a coroutine on CoroutineTools. Each constructor stores one success callback, which also decides
 * the download handler, plus an optional error callback. When the request finishes, SendRequest
 * passes the result to the stored callback. On a network error it reports to the instance callback
 * and then to the static OnAnyRequestError. It disposes the request last.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

//This class encapsulates unity "UnityWebRequest" class

public class RequestGet
{

	public string Url = null;
	public UnityWebRequest UnityWebRequest = null;

	private string ResponseText = null;
	private byte[] ResponseBytes = null;
	private Texture2D ResponseTexture = null;

	private System.Action<string> OnResponseText = null;
	private System.Action<Texture2D> OnResponseTexture = null;
	private System.Action<byte[]> OnResponseBytes = null;
	private System.Action<string> OnError = null;

	/// <summary>
	/// This is static, so one handler set here hears the errors of every RequestGet instance, after
	/// that instance's own OnError.
	/// </summary>
	public static System.Action<RequestGet> OnAnyRequestError = null;


	public RequestGet(string url, System.Action<string> onResponse, System.Action<string> onError=null)
	{
		OnResponseText = onResponse;
		OnError = onError;
		Url = url;
		CoroutineTools.StartCoroutine(SendRequest(url));
	}

	public RequestGet(string url, System.Action<byte[]> onResponseAsBytes, System.Action<string> onError=null)
	{
		OnResponseBytes = onResponseAsBytes;
		OnError = onError;
		Url = url;
		CoroutineTools.StartCoroutine(SendRequest(url));
	}

	public RequestGet(string url, System.Action<Texture2D> onResponseAsTexture, System.Action<string> onError=null)
	{
		OnResponseTexture = onResponseAsTexture;
		OnError = onError;
		Url = url;
		CoroutineTools.StartCoroutine(SendRequest(url));
	}

	private IEnumerator SendRequest(string url)
	{
		// Only the texture constructor gets a texture download handler, and the cast further down
		// relies on that.
		if (OnResponseTexture == null)
		{
			UnityWebRequest = UnityWebRequest.Get(url);
		}else
		{
			UnityWebRequest = UnityWebRequestTexture.GetTexture(url);
		}


		yield return UnityWebRequest.Send();

		if (!UnityWebRequest.isNetworkError)
		{
			ResponseText = UnityWebRequest.downloadHandler.text;
			ResponseBytes = UnityWebRequest.downloadHandler.data;

			if (OnResponseTexture != null)
			{
				ResponseTexture = ((DownloadHandlerTexture)UnityWebRequest.downloadHandler).texture;
			}

			if (OnResponseText != null)
			{
				OnResponseText(ResponseText);
			}
				
			if (OnResponseTexture != null) {
				OnResponseTexture(ResponseTexture);
			}

			if (OnResponseBytes != null)
			{
				OnResponseBytes(ResponseBytes);
			}

		}else
		{
			if (OnError != null)
			{
				OnError(UnityWebRequest.error);
			}

			if (OnAnyRequestError != null)
			{
				OnAnyRequestError(this);
			}
		}

		// Disposal comes after all callbacks, so they may read UnityWebRequest while they run, but
		// the field is null afterwards.
		UnityWebRequest.Dispose();
		UnityWebRequest = null;
	}

}
