/*
 * Follows the same pattern as RequestGet but is built on the WWW class, and it adds an AudioClip
 * callback. Each constructor stores one success callback and an optional error callback, then
 * starts SendRequest on CoroutineTools. The coroutine waits for the download, then hands the text,
 * bytes, texture or audio to whichever callback is set. Otherwise it reports the error to OnError
 * and then to the static OnAnyRequestError.
 */
using System.Collections;
using UnityEngine;

//This class encapsulates unity "WWW" class

public class RequestGetOld
{

	public string Url = null;
	public WWW WWWRequest = null;

	private string ResponseText = null;
	private byte[] ResponseBytes = null;
	private Texture2D ResponseTexture = null;
	private AudioClip ResponseAudio = null;

	private System.Action<string> OnResponseText = null;
	private System.Action<Texture2D> OnResponseTexture = null;
	private System.Action<byte[]> OnResponseBytes = null;
	private System.Action<AudioClip> OnResponseAudio = null;
	private System.Action<string> OnError = null;

	/// <summary>
	/// This is static and shared by all instances. It receives the failing request itself, so a
	/// handler can still read Url and WWWRequest.
	/// </summary>
	public static System.Action<RequestGetOld> OnAnyRequestError = null;


	public RequestGetOld(string url, System.Action<string> onResponse, System.Action<string> onError=null)
	{
		OnResponseText = onResponse;
		OnError = onError;
		Url = url;
		CoroutineTools.StartCoroutine(SendRequest(url));
	}

	public RequestGetOld(string url, System.Action<byte[]> onResponseAsBytes, System.Action<string> onError=null)
	{
		OnResponseBytes = onResponseAsBytes;
		OnError = onError;
		Url = url;
		CoroutineTools.StartCoroutine(SendRequest(url));
	}

	public RequestGetOld(string url, System.Action<Texture2D> onResponseAsTexture, System.Action<string> onError=null)
	{
		OnResponseTexture = onResponseAsTexture;
		OnError = onError;
		Url = url;
		CoroutineTools.StartCoroutine(SendRequest(url));
	}

	public RequestGetOld(string url, System.Action<AudioClip> onResponseAsAudio, System.Action<string> onError=null)
	{
		OnResponseAudio = onResponseAsAudio;
		OnError = onError;
		Url = url;
		CoroutineTools.StartCoroutine(SendRequest(url));
	}

	private IEnumerator SendRequest(string url)
	{
		WWWRequest = new WWW(url);

		yield return WWWRequest;
			
		// An empty or null error string counts as success.
		if (string.IsNullOrEmpty(WWWRequest.error))
		{
			ResponseText = WWWRequest.text;
			// A texture is built only when a texture callback takes it, as nothing here destroys it.
			ResponseTexture = OnResponseTexture != null ? WWWRequest.textureNonReadable : null;
			ResponseBytes = WWWRequest.bytes;

			// The audio clip is built only when an audio callback was given.
			if (OnResponseAudio != null)
			{
				ResponseAudio = WWWRequest.GetAudioClip();
			}

			if (OnResponseText != null)
			{
				OnResponseText(ResponseText);
			}
				
			if (OnResponseTexture != null) {
				OnResponseTexture(ResponseTexture);
				ResponseTexture = null;		//This is done because it will be captured destroyed by garbage collector
			}

			if (OnResponseBytes != null)
			{
				OnResponseBytes(ResponseBytes);
			}

			if (OnResponseAudio != null)
			{
				OnResponseAudio(ResponseAudio);
			}

		}else
		{
			if (OnError != null)
			{
				OnError(WWWRequest.error);
			}

			if (OnAnyRequestError != null)
			{
				OnAnyRequestError(this);
			}
		}

		// Disposal follows every callback, so WWWRequest is usable only inside them.
		WWWRequest.Dispose();
		WWWRequest = null;
	}
}
