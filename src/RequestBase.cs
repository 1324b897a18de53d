using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Sends one web request per Send and raises exactly one of the two events when it is done. Only
/// network failures count as errors; a reply with an HTTP error status is handed to
/// OnResponseSuccess like any other text.
/// </summary>
public class RequestBase : MonoBehaviour
{
    public event Action<string> OnResponseSuccess;
    public event Action<string> OnResponseError;

    public void Send(WWWRequestInfo info)
    {
        StartCoroutine(SendRoutine(info));
    }

    private IEnumerator SendRoutine(WWWRequestInfo info)
    {
        using (UnityWebRequest request = new UnityWebRequest(info.Url, info.Method.ToString()))
        {
            request.downloadHandler = new DownloadHandlerBuffer();

            yield return request.SendWebRequest();

            if (request.isNetworkError)
            {
                OnResponseError?.Invoke(request.error);
            }
            else
            {
                OnResponseSuccess?.Invoke(request.downloadHandler.text);
            }
        }
    }
}
