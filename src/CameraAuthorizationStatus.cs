/// <summary>
/// The camera access states a platform can report.
/// </summary>
public enum CameraAuthorizationStatus
{
    NotDetermined,
    Restricted,
    Denied,
    Authorized
}
