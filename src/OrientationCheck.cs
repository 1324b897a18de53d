/*
 * Translates the device's physical orientation into a ScreenOrientation, which
 * FrontCamera.IsLandscape uses to pick the flip settings applied when capturing.
 */
using UnityEngine;

/// <summary>
/// Helper class providing the current device orientation
/// </summary>
public class OrientationCheck : MonoBehaviour
{
    public AppLockOrientation LockOrientation;
    /// <summary>
    /// Returned whenever the device reports no upright orientation, such as FaceUp, FaceDown or
    /// Unknown.
    /// </summary>
    public ScreenOrientation DefaultOrientation = ScreenOrientation.Portrait;

    //-----------------------------------------------------------------------
    // Properties
    //-----------------------------------------------------------------------

    public ScreenOrientation PhoneOrientation
    {
        get
        {
            switch (Input.deviceOrientation)
            {
                case DeviceOrientation.Portrait: return ScreenOrientation.Portrait;
                case DeviceOrientation.PortraitUpsideDown: return ScreenOrientation.PortraitUpsideDown;
                // Device LandscapeLeft maps to ScreenOrientation.Landscape, one of the two values
                // FrontCamera counts as landscape.
                case DeviceOrientation.LandscapeLeft: return ScreenOrientation.Landscape;
                case DeviceOrientation.LandscapeRight: return ScreenOrientation.LandscapeRight;
                default: return DefaultOrientation;
            }
        }
    }
}
