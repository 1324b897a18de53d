/*
 * Shows a live WebCamTexture in a UI RawImage and turns, mirrors and sizes that image as the
 * camera's rotation and resolution change. The constructor runs Init, which creates the texture
 * and calls Play, and Play subscribes Update to UpdateCaller. Update acts only on frames that
 * brought a new camera image. It refreshes the cached angle and size, then applies rotation,
 * mirror and size in that order. Stop unsubscribes and destroys the texture, so a later Play or
 * ChangeDevice builds a new one through Init. CaptureCurrentFrame writes the frame into a new
 * upright Texture2D using the same rules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WebcamTextureForUI
{

	/// <summary>
	/// Receives the new width and height in pixels, and is raised only when the size differs from
	/// the last one seen.
	/// </summary>
	public System.Action<Vector2> OnCameraSizeChanged = null;
	public System.Action OnCameraDeviceChanged = null;
	public CameraMirrorPlatformRule CameraMirrorRule = CameraMirrorPlatformRule.AnyPlatform;

	private WebCamTexture WebCamTexture = null;
	private RawImage RawImage;

	/// <summary>
	/// Set from RotationTools.NormalizeAngle. The rotate, mirror, size and capture branches act
	/// only on 0, 90, 180 and 270.
	/// </summary>
	private int VideoRotationAngleNormalized = 0;
	private int ImageRotationAnglePrevFrame = 0;
	/// <summary>
	/// Starts at -666 on both axes, which no real width or height equals, so the first updated
	/// frame counts as a size change.
	/// </summary>
	private Vector2 CamSizePrevFrame = new Vector2(-666, -666);
	private bool StartWithFrontCamera = false;



	//---

	public WebcamTextureForUI(RawImage cameraImageContainer,
			bool startWithFrontCamaera = false,
			CameraMirrorPlatformRule cameraMirrorRule = CameraMirrorPlatformRule.AnyPlatform)
	{
		CameraMirrorRule = cameraMirrorRule;
		StartWithFrontCamera = startWithFrontCamaera;
		RawImage = cameraImageContainer;

		Init();

		UpdateCameraRotationValue();

		OnDeviceChange();
	}

	private void Init(string startingDevice = null)
	{
		// A live texture is never replaced, so Stop must run first, which is how ChangeDevice uses
		// it.
		if (WebCamTexture != null)
		{
			Debug.Log("Init was called when WebCamTexture was not killed");
			return;
		}

		// An explicit device wins over StartWithFrontCamera, and 1280 by 720 is only the requested
		// resolution.
		if (StartWithFrontCamera && startingDevice == null)
		{
			// With no front-facing camera, GetFrontFacingDevice returns the first device instead.
			WebCamTexture = new WebCamTexture(GetFrontFacingDevice().name, 1280, 720);
		}
		else
		if (startingDevice == null)
		{
			WebCamTexture = new WebCamTexture(1280, 720);
		}
		else
		{
			WebCamTexture = new WebCamTexture(startingDevice, 1280, 720);
		}

		WebCamTexture.filterMode = FilterMode.Trilinear;

		// RawImage is null for the instance that CheckCameraPermissions creates, and every image
		// step checks for that.
		if (RawImage != null)
		{
			RawImage.texture = WebCamTexture;
		}

		Play(); //We need to call Play to force the camera permissions request
	}

	//------ UPDATE

	private void Update()
	{
		if (WebCamTexture == null)
		{
			return;
		}

		if (!WebCamTexture.isPlaying)
		{
			return;
		}

		if (!WebCamTexture.didUpdateThisFrame)
		{
			return;
		}

		// Rotation and size are refreshed first because the three image steps read them.
		UpdateCameraRotationValue();
		UpdateCameraSizeValue();

		RotateRawImage();
		MirrorRawImage();
		ScaleRawImageToEnvelopeParent();
	}

	private void RotateRawImage()
	{
		if (RawImage == null)
		{
			return;
		}

		// The image turns opposite to the video angle to undo it: 90 gives 270, 270 gives 90, and
		// 180 and 0 stay as they are.
		float imageRotation = 0;

		if (VideoRotationAngleNormalized == 90)
		{
			imageRotation = 270;
		}

		if (VideoRotationAngleNormalized == 270)
		{
			imageRotation = 90;
		}

		if (VideoRotationAngleNormalized == 180)
		{
			imageRotation = 180;
		}

		RawImage.transform.localRotation = Quaternion.Euler(
				RawImage.transform.localRotation.eulerAngles.x,
				RawImage.transform.localRotation.eulerAngles.y,
				imageRotation
				);
	}

	private void MirrorRawImage()
	{
		if (RawImage == null)
		{
			return;
		}

		Vector3 imageMirrorScale = Vector3.one;

		// Resetting the scale to one also clears a flip left over from a mirrored front camera
		// after switching to a back one.
		if (!DoesShouldMirrorHorizontally())
		{
			RawImage.transform.localScale = imageMirrorScale;
			return;
		}

		// At 0 and 180 the flip is on x. At 90 and 270 it is on y, because the image is turned a
		// quarter and its local y axis then lies across the screen.
		if (VideoRotationAngleNormalized == 0)
		{
			imageMirrorScale = new Vector3(-1, 1, 1);
		}

		if (VideoRotationAngleNormalized == 90)
		{
			imageMirrorScale = new Vector3(1, -1, 1);
		}

		if (VideoRotationAngleNormalized == 270)
		{
			imageMirrorScale = new Vector3(1, -1, 1);
		}

		if (VideoRotationAngleNormalized == 180)
		{
			imageMirrorScale = new Vector3(-1, 1, 1);
		}

		RawImage.transform.localScale = imageMirrorScale;
	}

	private void ScaleRawImageToEnvelopeParent()
	{
		if (RawImage == null)
		{
			return;
		}

		RectTransform rt = (RectTransform)RawImage.transform;

		Vector2 rawImageSize = Vector2.one;

		//Send image to fill
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.one;
		rt.SetPositionRelativeIgnoringAnchors(new Vector2(.5f, .5f));

		// At 90 and 270 the texture's width and height are swapped before fitting to the parent.
		// The result is swapped back because it sizes the unrotated rect. For a 1280 by 720
		// texture the fit uses 720 by 1280, and a result (a, b) sets the rect to (b, a).
		if (VideoRotationAngleNormalized == 90 || VideoRotationAngleNormalized == 270)
		{
			rawImageSize = AspectRatioResize.ToFillArea(new Vector2(WebCamTexture.height, WebCamTexture.width), rt.GetParentSizeIgnoringAnchors());
			rt.SetSizeIgnoringAnchors(new Vector2(rawImageSize.y, rawImageSize.x), false);
		}

		if (VideoRotationAngleNormalized == 0 || VideoRotationAngleNormalized == 180)
		{
			rawImageSize = AspectRatioResize.ToFillArea(new Vector2(WebCamTexture.width, WebCamTexture.height), rt.GetParentSizeIgnoringAnchors());
			rt.SetSizeIgnoringAnchors(new Vector2(rawImageSize.x, rawImageSize.y), false);
		}
	}


	//------ PHOTO

	public Texture2D CaptureCurrentFrame()
	{
		if (WebCamTexture == null)
		{
			return null;
		}

		Vector2 finalImageSize = Vector2.one;

		// The output swaps width and height at 90 and 270, so a 1280 by 720 frame at 90 gives a
		// 720 by 1280 texture.
		if (VideoRotationAngleNormalized == 90 || VideoRotationAngleNormalized == 270)
		{
			finalImageSize = new Vector2(WebCamTexture.height, WebCamTexture.width);
		}

		if (VideoRotationAngleNormalized == 0 || VideoRotationAngleNormalized == 180)
		{
			finalImageSize = new Vector2(WebCamTexture.width, WebCamTexture.height);
		}

		// A new texture is allocated on every call and nothing here destroys it, so the caller
		// owns it.
		Texture2D imageToCopyTo = new Texture2D((int)finalImageSize.x, (int)finalImageSize.y, TextureFormat.RGBA32, false);


		// At 0 the pixels are either mirrored or copied as they are. The other angles go through
		// RotateOrMirrorPixels with the same inverse angles that RotateRawImage uses.
		if (VideoRotationAngleNormalized == 0)
		{
			if (DoesShouldMirrorHorizontally())
			{
				Texture2DTools.MirrorPixels(WebCamTexture, imageToCopyTo, DoesShouldMirrorHorizontally(), false);
			}
			else
			{
				Texture2DTools.CopyPixelsTo(WebCamTexture, imageToCopyTo);

			}
		}

		if (VideoRotationAngleNormalized == 90)
		{
			Texture2DTools.RotateOrMirrorPixels(WebCamTexture, imageToCopyTo, TextureRotationAngle.Deg270, DoesShouldMirrorHorizontally());
		}

		if (VideoRotationAngleNormalized == 270)
		{
			Texture2DTools.RotateOrMirrorPixels(WebCamTexture, imageToCopyTo, TextureRotationAngle.Deg90, DoesShouldMirrorHorizontally());
		}

		if (VideoRotationAngleNormalized == 180)
		{
			Texture2DTools.RotateOrMirrorPixels(WebCamTexture, imageToCopyTo, TextureRotationAngle.Deg180, DoesShouldMirrorHorizontally());
		}

		return imageToCopyTo;
	}

	//------ PLAY AND STOP

	public void Stop()
	{
		if (WebCamTexture == null)
		{
			return;
		}

		if (WebCamTexture.isPlaying)
		{
			WebCamTexture.Stop();
		}

		// Releases the texture, so the next Play goes through Init and builds a new one, whether
		// or not it was playing.
		UpdateCaller.UnSubscriveToUpdate(Update);

		MonoBehaviour.Destroy(WebCamTexture);
		WebCamTexture = null;
	}

	public void Play(string startingDevice)
	{
		// Without a texture, Init builds one for the device, and its own Play call does the
		// subscribing, so nothing more runs here.
		if (WebCamTexture == null)
		{
			Init(startingDevice);
			return;
		}

		// When a texture already exists, a non-null name switches the device of that same texture
		// instead of building a new one.
		if (startingDevice != null)
		{
			WebCamTexture.deviceName = startingDevice;
		}

		WebCamTexture.Play();

		// An AspectRatioFitter would also drive the rect size that ScaleRawImageToEnvelopeParent
		// sets on each updated frame, so it is turned off.
		DisableAspectRatioFitter();

		UpdateCaller.SubscriveToUpdate(Update);
	}

	public void Play()
	{
		Play(null);
	}

	public bool IsPlaying()
	{
		if (WebCamTexture == null)
		{
			return false;
		}

		return WebCamTexture.isPlaying;
	}

	/// <summary>
	/// Requesting permissions is asynchronous. This means that isPlaying will be "false" inmediately after calling Play() for the first time.
	/// However, if we only wait a second we end up with information about the permissions.
	/// When the resolution of the camera is 8x8 that means the user denied camera permissions
	/// https://forum.unity.com/threads/webcamtexture-crashes-and-developer-tutorials-are-out-of-date.406566/
	/// </summary>
	public void HasPermissions(System.Action<bool> onComplete)
	{
		// The texture must exist; it may not be playing yet while the request is pending. The
		// answer arrives one second later through a coroutine.
		if (WebCamTexture == null)
		{
			Debug.LogError("To check for permissions you must Call Play() first.");
			return;
		}

		CoroutineTools.StartCoroutine(CheckPermissions(onComplete));
	}

	private IEnumerator CheckPermissions(System.Action<bool> OnComplete)
	{
		yield return new WaitForSeconds(1);
		// The width threshold separates the 8 by 8 texture of a denied request from a real camera
		// size: a width of 8 gives false and 1280 gives true.
		OnComplete.Invoke(WebCamTexture.width > 200);
	}

	public static void CheckCameraPermissions(System.Action<bool> onComplete)
	{
		// This throwaway instance has no RawImage and exists only to trigger the permission
		// request. It is stopped once the answer arrives, playing or not.
		WebcamTextureForUI tempWebCamTextureForUI = new WebcamTextureForUI(null, true, CameraMirrorPlatformRule.AnyPlatform);
		tempWebCamTextureForUI.HasPermissions(hasPermissions =>
		{
			tempWebCamTextureForUI.Stop();
			onComplete(hasPermissions);
		});
	}

	//------ RESOLUTION AND ROTATION

	private void UpdateCameraRotationValue()
	{
		VideoRotationAngleNormalized = RotationTools.NormalizeAngle(WebCamTexture.videoRotationAngle);

		if (VideoRotationAngleNormalized == ImageRotationAnglePrevFrame)
		{
			return;
		}

		ImageRotationAnglePrevFrame = VideoRotationAngleNormalized;
	}

	private void UpdateCameraSizeValue(bool callCameraSizeEvent = true)
	{
		// Sizes are compared approximately. With callCameraSizeEvent false the cached size still
		// updates, but no event fires.
		if (VectorTools.IsAproximately(CamSizePrevFrame, new Vector2(WebCamTexture.width, WebCamTexture.height)))
		{
			return;
		}

		if (OnCameraSizeChanged != null && callCameraSizeEvent)
		{
			OnCameraSizeChanged(new Vector2(WebCamTexture.width, WebCamTexture.height));
		}

		CamSizePrevFrame = new Vector2(WebCamTexture.width, WebCamTexture.height);
	}

	//----- CAMERA DEVICE

	public void ChangeDevice(WebCamDevice device)
	{
		ChangeDevice(device.name);
	}

	public void ChangeDevice(string deviceName)
	{
		// Stop destroys the texture, so Play goes through Init and builds a new texture for
		// deviceName. A null name falls back to Init's default choice.
		Stop();
		Play(deviceName);

		OnDeviceChange();
	}

	private void OnDeviceChange()
	{
		if (OnCameraDeviceChanged != null)
		{
			OnCameraDeviceChanged();
		}
	}

	public void ChangeToFrontFacingDevice()
	{
		// Picks the first front-facing device in the list; with none, nothing changes.
		foreach (var device in WebCamTexture.devices)
		{
			if (device.isFrontFacing)
			{
				ChangeDevice(device.name);
				break;
			}
		}
	}

	public void ChangeToBackFacingDevice()
	{
		foreach (var device in WebCamTexture.devices)
		{
			if (!device.isFrontFacing)
			{
				ChangeDevice(device.name);
				break;
			}
		}
	}

	//---- CAMERA DEVICE UTILITIES

	private WebCamDevice GetCurrentDevice()
	{
		if (WebCamTexture == null)
		{
			// A default WebCamDevice reports not front-facing, so mirroring is off when there is
			// no texture or its device name is not listed.
			return new WebCamDevice();
		}

		foreach (var device in WebCamTexture.devices)
		{
			if (WebCamTexture.deviceName == device.name)
			{
				return device;
			}
		}

		return new WebCamDevice();
	}

	public static WebCamDevice GetFrontFacingDevice()
	{
		WebCamDevice defaultDevice = new WebCamDevice();

		for (int i = 0; i < WebCamTexture.devices.Length; i++)
		{
			// The first device is kept as the fallback, so the first device is returned when none
			// is front-facing. An empty list gives a default WebCamDevice.
			if (i == 0)
			{
				defaultDevice = WebCamTexture.devices[i];
			}

			if (WebCamTexture.devices[i].isFrontFacing)
			{
				return WebCamTexture.devices[i];
			}
		}

		return defaultDevice;
	}

	public bool CurrentDeviceIsFrontFacing()
	{
		return GetCurrentDevice().isFrontFacing;
	}

	//---- iOS BUG

	private bool DoesShouldMirrorHorizontally()
	{
		// Only front-facing cameras are mirrored: under AnyPlatform always, under OnlyMobile on a
		// mobile platform.
		return CurrentDeviceIsFrontFacing() && (
					(CameraMirrorRule == CameraMirrorPlatformRule.OnlyMobile && Application.isMobilePlatform) ||
					CameraMirrorRule == CameraMirrorPlatformRule.AnyPlatform
				);
	}

	//---- DISABLE ASPECT RATIO FITTER

	void DisableAspectRatioFitter()
	{
		if (RawImage == null)
		{
			return;
		}
		var aspectRatioFitter = RawImage.gameObject.GetComponent<AspectRatioFitter>();
		if (aspectRatioFitter == null)
		{
			return;
		}
		aspectRatioFitter.enabled = false;
	}
}
