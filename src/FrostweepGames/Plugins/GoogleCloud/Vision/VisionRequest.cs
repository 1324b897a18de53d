/*
 * Defines the serializable request body: a VisionRequest carries an array of per-image requests,
 * each pairing one image with the features to detect and optional context such as a lat/long box,
 * language hints and crop aspect ratios.
 */
using UnityEngine;

namespace FrostweepGames.Plugins.GoogleCloud.Vision
{

    #region JSON REQUEST ANNOTATION IMAGE MODEL

    [System.Serializable]
	public class VisionRequest
	{
		public AnnotateImageRequest[] requests;
	}

	[System.Serializable]
	public class AnnotateImageRequest
	{
		public Image image;
		public Feature[] features;
		public ImageContext imageContext;
	}

	[System.Serializable]
	public class Image
	{
		/// <summary>
		/// Holds the image as text; ImageConvert.Convert yields a base64 PNG string from a texture.
		/// </summary>
		public string content;

		public ImageSource source;
	}

	[System.Serializable]
	public class Feature
	{
		public Enumerators.FeatureType type;
		public double maxResults;
	}

	[System.Serializable]
	public class ImageContext
	{
		public LatLongRect latLongRect;
		public string[] languageHints;
		public CropHintsParams cropHintsParams;
	}

	[System.Serializable]
	public class ImageSource
	{
		public string gcsImageUri;

		public string imageUri;
	}

	[System.Serializable]
	public class LatLongRect
	{
		public LatLng minLatLng;

		public LatLng maxLatLng;
	}

	[System.Serializable]
	public class LatLng
	{
		public double latitude;

		public double longitude;
	}

	[System.Serializable]
	public class CropHintsParams
	{
		public double[] aspectRatios;
	}

    #endregion
}
