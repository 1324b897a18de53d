/*
 * Holds app-wide static state for the user's profile choices and screen brightness, along with
 * lookups that turn a selection index into text. Each trait has two lookups in the same order: one
 * gives a display word and the other a lowercase key. A single stored index, such as SkinTone,
 * therefore yields both. Each call builds a new list and indexes it directly, so an index outside
 * the list size throws ArgumentOutOfRangeException.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppData : MonoBehaviour
{
    public static bool HasNoPictures = false;
    
    public static bool ShouldUpdateThumbnail = false;

    /// <summary>
    /// Valid range is 0 to 3; index 2 gives skin_medium, matching Medium from GetSkinToneByIndex,
    /// so the two orders must change together.
    /// </summary>
    public static string GetSkinToneToSendByIndex(int _index)
    {
        List<string> _list = new List<string>();
        _list.Add("skin_fair");
        _list.Add("skin_light");
        _list.Add("skin_medium");
        _list.Add("skin_dark");

        return _list[_index];
    }

    public static string GetSkinToneByIndex(int _index)
    {
        List<string> _list = new List<string>();
        _list.Add("Fair");
        _list.Add("Light");
        _list.Add("Medium");
        _list.Add("Dark");

        return _list[_index];
    }

    /// <summary>
    /// Five shapes, so the range is 0 to 4, and the order must stay aligned with
    /// GetFaceShapeByIndex.
    /// </summary>
    public static string GetFaceShapeToSendByIndex(int _index)
    {
        List<string> _list = new List<string>();
        _list.Add("face_round");
        _list.Add("face_oval");
        _list.Add("face_heart");
        _list.Add("face_square");
        _list.Add("face_oblong");

        return _list[_index];
    }

    public static string GetFaceShapeByIndex(int _index)
    {
        List<string> _list = new List<string>();
        _list.Add("Round");
        _list.Add("Oval");
        _list.Add("Heart");
        _list.Add("Square");
        _list.Add("Oblong");

        return _list[_index];
    }

    public static string GetEyeShapeToSendByIndex(int _index)
    {
        List<string> _list = new List<string>();
        _list.Add("eye_shape_almond");
        _list.Add("eye_shape_hooded");
        _list.Add("eye_shape_monolid");
        _list.Add("eye_shape_round");

        return _list[_index];
    }

    public static string GetEyeShapeByIndex(int _index)
    {
        List<string> _list = new List<string>();
        _list.Add("Almond");
        _list.Add("Hooded");
        _list.Add("Monolid");
        _list.Add("Round");

        return _list[_index];
    }

    /// <summary>
    /// Six colors, so the range is 0 to 5; for example, 4 gives eye_color_hazel here and Hazel from
    /// GetEyesColorByIndex.
    /// </summary>
    public static string GetEyesColorToSendByIndex(int _index)
    {
        List<string> _list = new List<string>();
        _list.Add("eye_color_blue");
        _list.Add("eye_color_brown");
        _list.Add("eye_color_green");
        _list.Add("eye_color_grey");
        _list.Add("eye_color_hazel");
        _list.Add("eye_color_amber");

        return _list[_index];
    }

    public static string GetEyesColorByIndex(int _index)
    {
        List<string> _list = new List<string>();
        _list.Add("Blue");
        _list.Add("Brown");
        _list.Add("Green");
        _list.Add("Grey");
        _list.Add("Hazel");
        _list.Add("Amber");

        return _list[_index];
    }


    /// <summary>
    /// Each selection starts at 0, which is the first entry of its lookup: Blue, Almond, Fair and
    /// Round.
    /// </summary>
    public static int EyeColor = 0;
    public static int EyeShape = 0;
    public static int SkinTone = 0;
    public static int FaceShape = 0;

    public static List<string> EyeColorNames = new List<string>();
    
    public static float OriginalBrightness = -1;
    public static bool IsBrightnessOn = false;
}
