/// <summary>
/// Where a front-facing camera image is mirrored.
/// </summary>
public enum CameraMirrorPlatformRule
{
    AnyPlatform,
    OnlyMobile
}
