/*
 * Draws face landmarks as gizmos from a JSON asset laid out like a Cloud Vision response. Awake
 * parses the asset, keeps the first face and builds a tag-to-colour lookup from the serialized
 * associations. OnDrawGizmos then walks each feature as a fixed sequence of landmark indices
 * passed to DrawLoop.
 */
using System.Collections.Generic;
using UnityEngine;
using VisionAPIData;

/// <summary>
/// Pairs one colour with a list of landmark type names, one per line, edited in the inspector as a
/// multi-line text box.
/// </summary>
[System.Serializable]
public struct TagColorAssociation
{
    public Color Color;
    [TextArea(4, 10)]
    public string Tags;

    public TagColorAssociation(Color color, string tags)
    {
        Color = color;
        Tags = tags;
    }
}

public class FaceDrawer : MonoBehaviour
{
    [SerializeField]
    private TextAsset _jsonData;

    [SerializeField]
    private Vector3 _offset;

    [SerializeField]
    private Vector3 _scaleFactor = new Vector3(0.01f, -0.01f, 0.01f);

    [SerializeField]
    private float _pointSize = 0.05f;

    [SerializeField]
    private bool _drawLabels;

    [SerializeField]
    private List<TagColorAssociation> _colorTags = new List<TagColorAssociation>() {
        new TagColorAssociation(Color.red,
        "LEFT_OF_LEFT_EYEBROW\nRIGHT_OF_LEFT_EYEBROW\nLEFT_EYE_TOP_BOUNDARY\nLEFT_EYE_RIGHT_CORNER\nLEFT_EYE_BOTTOM_BOUNDARY\nLEFT_EYE_LEFT_CORNER\nLEFT_EYE_PUPIL\nLEFT_EYEBROW_UPPER_MIDPOINT"),
        new TagColorAssociation(Color.green,
        "LEFT_OF_RIGHT_EYEBROW\nRIGHT_OF_RIGHT_EYEBROW\nRIGHT_EYE_TOP_BOUNDARY\nRIGHT_EYE_RIGHT_CORNER\nRIGHT_EYE_BOTTOM_BOUNDARY\nRIGHT_EYE_LEFT_CORNER\nRIGHT_EYE_PUPIL\nRIGHT_EYEBROW_UPPER_MIDPOINT"),
        new TagColorAssociation(Color.yellow,
        "MIDPOINT_BETWEEN_EYES\nNOSE_TIP\nNOSE_BOTTOM_RIGHT\nNOSE_BOTTOM_LEFT\nNOSE_BOTTOM_CENTER\nFOREHEAD_GLABELLA"),
        new TagColorAssociation(Color.cyan,
        "RIGHT_EYE\nLEFT_EYE"),
    };

    private FaceAnnotation _faceData;

    private Dictionary<string, Color> _colorsByTag;

    private void Awake()
    {
        var data = JsonUtility.FromJson<VisionData>(_jsonData.text);
        _faceData = data.faceAnnotations[0];
        // The capacity is sized to the landmark count, and at least one face must be present for
        // the indexing above to succeed.
        _colorsByTag = new Dictionary<string, Color>(_faceData.landmarks.Count);

        foreach (var assoc in _colorTags)
        {
            // Splitting drops blank lines. If a tag appears in several associations, the first one
            // listed keeps it, so list order settles conflicts.
            var tags = assoc.Tags.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);

            foreach (var tag in tags)
            {
                if (_colorsByTag.ContainsKey(tag)) continue;

                _colorsByTag.Add(tag, assoc.Color);
            }
        }
    }

    /// <summary>
    /// Each helper passes landmark indices in drawing order. The closeLoop flag is true for the two
    /// eye sequences and the first mouth sequence and false for the open chains.
    /// </summary>
    private void OnDrawGizmos()
    {
        DrawRawPoints();
        DrawEyes();
        DrawEyebrows();
        DrawNose();
        DrawJaw();
        DrawMouth();
    }

    private void DrawEyebrows()
    {
        DrawLoop(false, 2, 26, 3);
        DrawLoop(false, 4, 27, 5);
    }

    private void DrawNose()
    {
        DrawLoop(false, 30, 6, 7, 15);
        DrawLoop(false, 14, 15, 13);
    }

    private void DrawRawPoints()
    {
    }

    private void DrawMouth()
    {
        DrawLoop(true, 8, 11, 9, 10);
        DrawLoop(false, 10, 12, 11);
    }

    private void DrawJaw()
    {
        DrawLoop(false, 28, 32, 31, 33, 29);
    }

    private void DrawEyes()
    {
        DrawLoop(true, 16, 17, 18, 19);
        DrawLoop(true, 21, 22, 23, 24);
    }

    private void DrawLoop(bool closeLoop, params int[] indices)
    {
    }

    private void DrawLoop(bool closeLoop, List<Vector3> points)
    {
    }
}
