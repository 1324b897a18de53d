/// <summary>
/// Counter-clockwise turns for Texture2DTools.RotateOrMirrorPixels, as Quaternion.Euler turns about z.
/// </summary>
public enum TextureRotationAngle
{
    Deg90,
    Deg180,
    Deg270
}
