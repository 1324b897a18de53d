using System;
using System.Collections;
using System.Collections.Generic;
using FrostweepGames.Plugins.GoogleCloud.Vision;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

/// <summary>
/// Asks Google Cloud Vision for the face landmarks of one picture. Each send raises exactly one
/// of the two events: OnResponseSuccess with at least one face in the first response, or
/// OnResponseError on a network error, an error status or no face.
/// </summary>
public class CloudVisionRequest : MonoBehaviour
{
    public class AnnotateImageResponses
    {
        public List<AnnotateImageResponse> responses;
    }

    public class AnnotateImageResponse
    {
        public List<FaceAnnotation> faceAnnotations;
        public Status error;
    }

    public class FaceAnnotation
    {
        /// <summary>
        /// In the API's landmark order; positions are image pixels with y growing downward.
        /// </summary>
        public List<VisionAPIData.Landmark> landmarks;
    }

    public event Action<AnnotateImageResponses> OnResponseSuccess;
    public event Action OnResponseError;

    /// <summary>
    /// The service expects enum values by name, e.g. "FACE_DETECTION", and no null members.
    /// </summary>
    private static readonly JsonSerializerSettings _requestSettings = new JsonSerializerSettings
    {
        NullValueHandling = NullValueHandling.Ignore,
        Converters = { new StringEnumConverter() },
    };

    private long _packetIndex;

    /// <summary>
    /// The picture is encoded at once, so the caller may change the texture after this returns.
    /// </summary>
    public void SendCaptureOutside(Texture2D texture)
    {
        VisionRequest visionRequest = new VisionRequest
        {
            requests = new[]
            {
                new AnnotateImageRequest
                {
                    image = new Image { content = ImageConvert.Convert(texture) },
                    features = new[] { new Feature { type = Enumerators.FeatureType.FACE_DETECTION, maxResults = 1 } },
                },
            },
        };

        string body = JsonConvert.SerializeObject(visionRequest, _requestSettings);
        string uri = Constants.IMAGES_ANNOTATE_REQUEST_URL + Constants.API_KEY_PARAM + Constants.GC_API_KEY;

        NetworkRequest networkRequest = new NetworkRequest(uri, body, _packetIndex++);
        networkRequest.Send();
        StartCoroutine(WaitForResponse(networkRequest));
    }

    private IEnumerator WaitForResponse(NetworkRequest networkRequest)
    {
        while (!networkRequest.request.isDone)
        {
            yield return null;
        }

        AnnotateImageResponses response = null;
        if (!networkRequest.request.isNetworkError)
        {
            response = Parse(networkRequest.request.downloadHandler.text);
        }

        networkRequest.request.Dispose();

        if (response != null)
        {
            OnResponseSuccess?.Invoke(response);
        }
        else
        {
            OnResponseError?.Invoke();
        }
    }

    /// <summary>
    /// Returns null for a reply that isn't JSON, carries an error status, or has no face.
    /// </summary>
    private static AnnotateImageResponses Parse(string text)
    {
        AnnotateImageResponses response;
        try
        {
            response = JsonConvert.DeserializeObject<AnnotateImageResponses>(text);
        }
        catch (JsonException ex)
        {
            Debug.Log(ex);
            return null;
        }

        if (response == null || response.responses == null || response.responses.Count == 0)
        {
            return null;
        }

        AnnotateImageResponse first = response.responses[0];
        if (first.error != null || first.faceAnnotations == null || first.faceAnnotations.Count == 0)
        {
            return null;
        }

        return response;
    }
}
