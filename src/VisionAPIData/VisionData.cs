/*
 * Serializable classes that mirror the JSON of one Cloud Vision annotate result, so that
 * JsonUtility can fill them by matching public field names to keys. Renaming a field breaks that
 * mapping for its key. VisionData groups face, label, safe-search, image-property, crop-hint and
 * web-detection results, and FaceDrawer reads only faceAnnotations.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VisionAPIData
{
	[System.Serializable]
	public class VisionData
	{
		public List<FaceAnnotation> faceAnnotations;
		public List<LabelAnnotation> labelAnnotations;
		public SafeSearchAnnotation safeSearchAnnotation;
		public ImagePropertiesAnnotation imagePropertiesAnnotation;
		public CropHintsAnnotation cropHintsAnnotation;
		public WebDetection webDetection;
	}

	[System.Serializable]
	public class BoundingPoly
	{
		/// <summary>
		/// Each vertex object's x and y keys map onto the Vector2 components.
		/// </summary>
		public List<Vector2> vertices;
	}

	[System.Serializable]
	public class Landmark
	{
		public string type;
		/// <summary>
		/// The JSON x, y and z keys map onto the matching Vector3 components.
		/// </summary>
		public Vector3 position;
	}

	[System.Serializable]
	public class FaceAnnotation
	{
		public BoundingPoly boundingPoly;
		public BoundingPoly fdBoundingPoly;
		public List<Landmark> landmarks;
		public double rollAngle;
		public double panAngle;
		public double tiltAngle;
		public double detectionConfidence;
		public double landmarkingConfidence;
		/// <summary>
		/// Likelihood fields stay strings because the JSON carries them as enum names such as
		/// VERY_LIKELY.
		/// </summary>
		public string joyLikelihood;
		public string sorrowLikelihood;
		public string angerLikelihood;
		public string surpriseLikelihood;
		public string underExposedLikelihood;
		public string blurredLikelihood;
		public string headwearLikelihood;
	}

	[System.Serializable]
	public class LabelAnnotation
	{
		public string mid;
		public string description;
		public double score;
		public double topicality;
	}

	[System.Serializable]
	public class SafeSearchAnnotation
	{
		public string adult;
		public string spoof;
		public string medical;
		public string violence;
		public string racy;
	}

	[System.Serializable]
	public class VisionColor
	{
		/// <summary>
		/// These are held as integers, unlike Unity's 0–1 Color floats, so they need converting
		/// before use as one.
		/// </summary>
		public int red;
		public int green;
		public int blue;
	}

	[System.Serializable]
	public class ColorInfo
	{
		public VisionColor color;
		public double score;
		public double pixelFraction;
	}

	[System.Serializable]
	public class DominantColors
	{
		public List<ColorInfo> colors;
	}

	[System.Serializable]
	public class ImagePropertiesAnnotation
	{
		public DominantColors dominantColors;
	}

	[System.Serializable]
	public class CropHint
	{
		public BoundingPoly boundingPoly;
		public double confidence;
		public double importanceFraction;
	}

	[System.Serializable]
	public class CropHintsAnnotation
	{
		public List<CropHint> cropHints;
	}

	[System.Serializable]
	public class WebEntity
	{
		public string entityId;
		public double score;
		public string description;
	}

	[System.Serializable]
	public class ImageURL
	{
		public string url;
	}

	[System.Serializable]
	public class PagesWithMatchingImage
	{
		public string url;
		public string pageTitle;
		/// <summary>
		/// The matching image lists are repeated at page level, separate from the top-level lists
		/// in WebDetection.
		/// </summary>
		public List<ImageURL> fullMatchingImages;
		public List<ImageURL> partialMatchingImages;
	}

	[System.Serializable]
	public class BestGuessLabel
	{
		public string label;
		public string languageCode;
	}

	[System.Serializable]
	public class WebDetection
	{
		public List<WebEntity> webEntities;
		public List<ImageURL> fullMatchingImages;
		public List<ImageURL> partialMatchingImages;
		public List<PagesWithMatchingImage> pagesWithMatchingImages;
		public List<ImageURL> visuallySimilarImages;
		public List<BestGuessLabel> bestGuessLabels;
	}
}
