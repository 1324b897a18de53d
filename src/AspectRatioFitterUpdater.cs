/*
 * Keeps the required AspectRatioFitter's aspectRatio equal to the width divided by the height of
 * the texture shown by an Image or RawImage on the same object, recomputing it every frame in both
 * edit and play mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[DisallowMultipleComponent]
[RequireComponent(typeof(AspectRatioFitter))]
public class AspectRatioFitterUpdater : MonoBehaviour
{
    #region Properties
    AspectRatioFitter AspectRatioFitter;
    Image Image;
    RawImage RawImage;
    #endregion
    
    #region Methods
    public void Start()
    {
    	GetReferences();
    }

    public void Update()
    {
        // Outside play mode, references are fetched again each frame, so graphics added or removed
        // while editing are picked up.
        if(!Application.isPlaying)
            GetReferences();

    	UpdateImageRatio();
    	// This runs second, so when both graphics have a texture the RawImage ratio wins; a 1024
    	// by 512 texture gives 2.
    	UpdateRawImageRatio();
    }

    /// <summary>
    /// Gets the references for the needed components of the item
    /// to avoid having to think where to drag them each time.
    /// </summary>
    void GetReferences()
    {
    	AspectRatioFitter = GetComponent<AspectRatioFitter>();
    	Image = GetComponent<Image>();
    	RawImage = GetComponent<RawImage>();
    }

    void UpdateImageRatio()
    {
    	if(Image == null)
    		return;

    	if(Image.mainTexture == null)
    		return;

		AspectRatioFitter.aspectRatio = (float)Image.mainTexture.width / (float)Image.mainTexture.height;
    }

    void UpdateRawImageRatio()
    {
    	if(RawImage == null)
    		return;

    	if(RawImage.texture == null)
    		return;

		AspectRatioFitter.aspectRatio = (float)RawImage.texture.width / (float)RawImage.texture.height;
    }
    #endregion
} 
