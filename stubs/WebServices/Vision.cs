// Plain stand-in for Google Cloud Vision's https://vision.googleapis.com/v1/images:annotate (CloudVisionRequest,
// FaceAnalizer). It detects nothing: face detection is a service no served package does, and doing it would
// outgrow its callers. It decodes requests[0].image.content and answers one face annotation whose 34 landmarks
// sit at fixed proportions of that image's width and height; an image that doesn't decode gets an error status.
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SixLabors.ImageSharp;

namespace WebServices
{
    internal static class Vision
    {
        /// <summary>
        /// The landmarks in the order the service lists them, each eye's pupil after its corners (FaceAnalizer
        /// picks them by index: 20 left pupil, 28/29 ear tragions, 30 forehead), at (x, y) as fractions of the
        /// image's width and height, y downwards, "left" on the image's left.
        /// </summary>
        private static readonly (string Type, double X, double Y)[] Landmarks =
        {
            ("LEFT_EYE", 0.38, 0.40), ("RIGHT_EYE", 0.62, 0.40),
            ("LEFT_OF_LEFT_EYEBROW", 0.30, 0.33), ("RIGHT_OF_LEFT_EYEBROW", 0.45, 0.33),
            ("LEFT_OF_RIGHT_EYEBROW", 0.55, 0.33), ("RIGHT_OF_RIGHT_EYEBROW", 0.70, 0.33),
            ("MIDPOINT_BETWEEN_EYES", 0.50, 0.40), ("NOSE_TIP", 0.50, 0.52),
            ("UPPER_LIP", 0.50, 0.62), ("LOWER_LIP", 0.50, 0.68),
            ("MOUTH_LEFT", 0.42, 0.65), ("MOUTH_RIGHT", 0.58, 0.65), ("MOUTH_CENTER", 0.50, 0.65),
            ("NOSE_BOTTOM_RIGHT", 0.55, 0.55), ("NOSE_BOTTOM_LEFT", 0.45, 0.55), ("NOSE_BOTTOM_CENTER", 0.50, 0.56),
            ("LEFT_EYE_TOP_BOUNDARY", 0.38, 0.38), ("LEFT_EYE_RIGHT_CORNER", 0.42, 0.40),
            ("LEFT_EYE_BOTTOM_BOUNDARY", 0.38, 0.42), ("LEFT_EYE_LEFT_CORNER", 0.34, 0.40), ("LEFT_EYE_PUPIL", 0.38, 0.40),
            ("RIGHT_EYE_TOP_BOUNDARY", 0.62, 0.38), ("RIGHT_EYE_RIGHT_CORNER", 0.66, 0.40),
            ("RIGHT_EYE_BOTTOM_BOUNDARY", 0.62, 0.42), ("RIGHT_EYE_LEFT_CORNER", 0.58, 0.40), ("RIGHT_EYE_PUPIL", 0.62, 0.40),
            ("LEFT_EYEBROW_UPPER_MIDPOINT", 0.38, 0.31), ("RIGHT_EYEBROW_UPPER_MIDPOINT", 0.62, 0.31),
            ("LEFT_EAR_TRAGION", 0.22, 0.48), ("RIGHT_EAR_TRAGION", 0.78, 0.48),
            ("FOREHEAD_GLABELLA", 0.50, 0.34), ("CHIN_GNATHION", 0.50, 0.80),
            ("CHIN_LEFT_GONION", 0.30, 0.70), ("CHIN_RIGHT_GONION", 0.70, 0.70),
        };

        public static Reply Annotate(string body)
        {
            JObject request;
            try
            {
                request = JObject.Parse(body);
            }
            catch (JsonException e)
            {
                return Reply.Json(400, new JObject { ["error"] = new JObject { ["code"] = 400, ["message"] = e.Message, ["status"] = "INVALID_ARGUMENT" } });
            }
            JObject response;
            try
            {
                byte[] bytes = Convert.FromBase64String((string)request.SelectToken("requests[0].image.content") ?? "");
                using (Image image = Image.Load(bytes))
                {
                    response = new JObject { ["faceAnnotations"] = new JArray(Face(image.Width, image.Height)) };
                }
            }
            catch (Exception e)
            {
                response = new JObject { ["error"] = new JObject { ["code"] = 3, ["message"] = "Bad image data: " + e.Message.Split('\n')[0] } };
            }
            return Reply.Json(200, new JObject { ["responses"] = new JArray(response) });
        }

        private static JObject Face(int width, int height)
        {
            JObject Point(double x, double y)
            {
                return new JObject { ["x"] = Math.Round(x * width, 2), ["y"] = Math.Round(y * height, 2) };
            }
            return new JObject
            {
                ["boundingPoly"] = new JObject { ["vertices"] = new JArray(Point(0.2, 0.2), Point(0.8, 0.2), Point(0.8, 0.85), Point(0.2, 0.85)) },
                ["landmarks"] = new JArray(Landmarks.Select(l =>
                {
                    JObject position = Point(l.X, l.Y);
                    position["z"] = 0.0;
                    return new JObject { ["type"] = l.Type, ["position"] = position };
                })),
            };
        }
    }
}
