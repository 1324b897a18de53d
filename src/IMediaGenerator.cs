using UnityEngine;

/// <summary>
/// A component that takes pictures for the selfie and preview views, found on their controller
/// object through GetComponent.
/// </summary>
public interface IMediaGenerator
{
    event System.Action OnError;
    event System.Action OnPictureSaved;
    /// <summary>
    /// Raised with the full picture and its thumbnail once a picture is taken.
    /// </summary>
    event System.Action<Texture, Texture> OnPreviewGenerated;

    void TakePicture();

    void ResumeView();

    void Delete();

    void OpenGallery();

    void Save();

    void Share();
}
