namespace FrostweepGames.Plugins.GoogleCloud.Vision
{
    /// <summary>
    /// The Cloud Vision API's value sets, with the API's names and numbers, so that replies parse
    /// whether they carry the name or the number.
    /// </summary>
    public class Enumerators
	{
		public enum FeatureType
		{
			TYPE_UNSPECIFIED = 0,
			FACE_DETECTION = 1,
			LANDMARK_DETECTION = 2,
			LOGO_DETECTION = 3,
			LABEL_DETECTION = 4,
			TEXT_DETECTION = 5,
			SAFE_SEARCH_DETECTION = 6,
			IMAGE_PROPERTIES = 7,
			CROP_HINTS = 9,
			WEB_DETECTION = 10,
			DOCUMENT_TEXT_DETECTION = 11,
			PRODUCT_SEARCH = 12,
			OBJECT_LOCALIZATION = 19
		}

		public enum Likelihood
		{
			UNKNOWN = 0,
			VERY_UNLIKELY = 1,
			UNLIKELY = 2,
			POSSIBLE = 3,
			LIKELY = 4,
			VERY_LIKELY = 5
		}

		/// <summary>
		/// Face landmarks in the API's order.
		/// </summary>
		public enum LandmarkType
		{
			UNKNOWN_LANDMARK = 0,
			LEFT_EYE = 1,
			RIGHT_EYE = 2,
			LEFT_OF_LEFT_EYEBROW = 3,
			RIGHT_OF_LEFT_EYEBROW = 4,
			LEFT_OF_RIGHT_EYEBROW = 5,
			RIGHT_OF_RIGHT_EYEBROW = 6,
			MIDPOINT_BETWEEN_EYES = 7,
			NOSE_TIP = 8,
			UPPER_LIP = 9,
			LOWER_LIP = 10,
			MOUTH_LEFT = 11,
			MOUTH_RIGHT = 12,
			MOUTH_CENTER = 13,
			NOSE_BOTTOM_RIGHT = 14,
			NOSE_BOTTOM_LEFT = 15,
			NOSE_BOTTOM_CENTER = 16,
			LEFT_EYE_TOP_BOUNDARY = 17,
			LEFT_EYE_RIGHT_CORNER = 18,
			LEFT_EYE_BOTTOM_BOUNDARY = 19,
			LEFT_EYE_LEFT_CORNER = 20,
			RIGHT_EYE_TOP_BOUNDARY = 21,
			RIGHT_EYE_RIGHT_CORNER = 22,
			RIGHT_EYE_BOTTOM_BOUNDARY = 23,
			RIGHT_EYE_LEFT_CORNER = 24,
			LEFT_EYEBROW_UPPER_MIDPOINT = 25,
			RIGHT_EYEBROW_UPPER_MIDPOINT = 26,
			LEFT_EAR_TRAGION = 27,
			RIGHT_EAR_TRAGION = 28,
			LEFT_EYE_PUPIL = 29,
			RIGHT_EYE_PUPIL = 30,
			FOREHEAD_GLABELLA = 31,
			CHIN_GNATHION = 32,
			CHIN_LEFT_GONION = 33,
			CHIN_RIGHT_GONION = 34,
			LEFT_CHEEK_CENTER = 35,
			RIGHT_CHEEK_CENTER = 36
		}

		public enum BreakType
		{
			UNKNOWN = 0,
			SPACE = 1,
			SURE_SPACE = 2,
			EOL_SURE_SPACE = 3,
			HYPHEN = 4,
			LINE_BREAK = 5
		}

		public enum BlockType
		{
			UNKNOWN = 0,
			TEXT = 1,
			TABLE = 2,
			PICTURE = 3,
			RULER = 4,
			BARCODE = 5
		}

		/// <summary>
		/// The plug-in's own kind of a SystemItem.
		/// </summary>
		public enum SystemItemType
		{
			UNKNOWN
		}
	}
}
