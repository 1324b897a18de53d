/*
 * Defines the serializable reply shapes for image annotation. A VisionResponse holds one
 * AnnotateImageResponse per image. Each of these has optional result groups for faces, entities,
 * full text, safe search, dominant colors, crop hints and web matches, plus its own error. Shared
 * pieces such as BoundingPoly, Vertex and LatLng are reused across groups, and the full-text
 * result nests pages, blocks, paragraphs, words and symbols. Enum-typed fields use Enumerators
 * members, and Color, Position and Vertex feed the VisionResponseConverter helpers.
 */
using UnityEngine;

namespace FrostweepGames.Plugins.GoogleCloud.Vision
{
    #region JSON RESPONSE ANNOTATION IMAGE MODEL

    [System.Serializable]
	public class VisionResponse
	{
		/// <summary>
		/// One entry per image result, each with its own error field, so every entry's error has to
		/// be checked on its own.
		/// </summary>
		public AnnotateImageResponse[] responses;
	}

	[System.Serializable]
	public class AnnotateImageResponse
	{
		public FaceAnnotation[] faceAnnotations;
		/// <summary>
		/// Landmark, logo, label and text results share the EntityAnnotation shape, so not every
		/// field applies to every kind.
		/// </summary>
		public EntityAnnotation[] landmarkAnnotations;
		public EntityAnnotation[] logoAnnotations;
		public EntityAnnotation[] labelAnnotations;
		public EntityAnnotation[] textAnnotations;
		/// <summary>
		/// Distinct from textAnnotations: this holds the page-structured text tree together with
		/// its combined text.
		/// </summary>
		public TextAnnotation fullTextAnnotation;
		public SafeSearchAnnotation safeSearchAnnotation;
		public ImageProperties imagePropertiesAnnotation;	
		public CropHintsAnnotation cropHintsAnnotation;
		public WebDetection webDetection;
		public Status error;
	}

	[System.Serializable]
	public class FaceAnnotation
	{
		public BoundingPoly boundingPoly;
		public BoundingPoly fdBoundingPoly;
		public Landmark[] landmarks;
		public double rollAngle;
		public double panAngle;
		public double tiltAngle;
		public double detectionConfidence;
		public double landmarkingConfidence;
		public Enumerators.Likelihood joyLikelihood;
		public Enumerators.Likelihood sorrowLikelihood;
		public Enumerators.Likelihood angerLikelihood;
		public Enumerators.Likelihood surpriseLikelihood;
		public Enumerators.Likelihood underExposedLikelihood;
		public Enumerators.Likelihood blurredLikelihood;
		public Enumerators.Likelihood headwearLikelihood;
	}

	[System.Serializable]
	public class BoundingPoly
	{
		/// <summary>
		/// An ordered list of corners; VisionResponseConverter.ConvertToUnityVector2 turns each
		/// Vertex into a Vector2.
		/// </summary>
		public Vertex[] vertices;
	}

	[System.Serializable]
	public class Vertex
	{
		public double x;
		public double y;
	}

	[System.Serializable]
	public class Landmark
	{
		public Enumerators.LandmarkType type;
		public Position position;
	}

	[System.Serializable]
	public class Position
	{
		public double x;
		public double y;
		/// <summary>
		/// A three-dimensional landmark point; ConvertToUnityVector3 maps it to a Vector3, so it
		/// drops to float precision.
		/// </summary>
		public double z;
	}

	[System.Serializable]
	public class EntityAnnotation
	{
		public string mid;
		public string locale;
		public string description;
		public double score;
		public double confidence;
		public double topicality;
	    public BoundingPoly boundingPoly;
		/// <summary>
		/// Geographic positions tied to the entity, each wrapping a LatLng, the same type used in
		/// the request context.
		/// </summary>
		public LocationInfo[] locations;
		public Property[] properties;
	}

	[System.Serializable]
	public class LocationInfo
	{
		public LatLng latLng;
	}

	[System.Serializable]
	public class Property
	{
		public string name;
		public string value;
		/// <summary>
		/// Kept as a string so that a 64-bit integer is not rounded, as a double would round it
		/// above 2^53.
		/// </summary>
		public string uint64Value;
	}

	[System.Serializable]
	public class TextAnnotation
	{
		public Page[] pages;
		public string text;
	}

	[System.Serializable]
	public class Page
	{
		public TextProperty property;
		public double width;
		public double height;
		public Block[] blocks;
	}

	[System.Serializable]
	public class TextProperty
	{
		public DetectedLanguage[] detectedLanguages;
		public DetectedBreak detectedBreak;
	}

	[System.Serializable]
	public class DetectedLanguage
	{
		public string languageCode;
		public double confidence;
	}

	[System.Serializable]
	public class DetectedBreak
	{
		public Enumerators.BreakType type;
		public bool isPrefix;
	}

	[System.Serializable]
	public class Block
	{
		public TextProperty property;
		public BoundingPoly boundingBox;
		public Paragraph[] paragraphs;
		public Enumerators.BlockType blockType;
	}

	[System.Serializable]
	public class Paragraph
	{
		public TextProperty property;
		public BoundingPoly boundingBox;
		public Word[] words;
	}

	[System.Serializable]
	public class Word
	{
		public TextProperty property;
		public BoundingPoly boundingBox;
		public Symbol[] symbols;
	}

	[System.Serializable]
	public class Symbol
	{
		public TextProperty property;
		public BoundingPoly boundingBox;
		public string text;
	}

	[System.Serializable]
	public class SafeSearchAnnotation
	{
		public Enumerators.Likelihood adult;
		public Enumerators.Likelihood spoof;
		public Enumerators.Likelihood medical;
		public Enumerators.Likelihood violence;
	}

	[System.Serializable]
	public class ImageProperties
	{
		public DominantColorsAnnotation dominantColors;
	}

	[System.Serializable]
	public class DominantColorsAnnotation
	{
		public ColorInfo[] colors;
	}

	[System.Serializable]
	public class ColorInfo
	{
		/// <summary>
		/// Within this namespace, Color resolves to the class below rather than UnityEngine.Color;
		/// ConvertToUnityColor bridges the two.
		/// </summary>
		public Color color;
		public double score;
		public double pixelFraction;
	}

	[System.Serializable]
	public class Color
	{
		public double red;
		public double green;
		public double blue;
		/// <summary>
		/// ConvertToUnityColor reads this as 255 minus the value, while red, green and blue are
		/// cast straight to bytes.
		/// </summary>
		public double alpha;
	}

	[System.Serializable]
	public class CropHintsAnnotation
	{
		public CropHint[] cropHints;
	}

	[System.Serializable]
	public class CropHint
	{
		public BoundingPoly boundingPoly;
		public double confidence;
		public double importanceFraction;
	}

	[System.Serializable]
	public class WebDetection
	{
		public WebEntity[] webEntities;
		public WebImage[] fullMatchingImages;
		public WebImage[] partialMatchingImages;
		public WebImage[] visuallySimilarImages;
		public WebPage[] pagesWithMatchingImages;
	}

	[System.Serializable]
	public class WebEntity
	{
		public string entityId;
		public string description;
		public double score;
	}

	[System.Serializable]
	public class WebImage
	{
		public string url;
		public double score;
	}

	[System.Serializable]
	public class WebPage
	{
		public string url;
		public double score;
	}

    #endregion
}
