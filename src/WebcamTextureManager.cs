/*
 * Copies each new webcam frame into WebCamImage, an upright RGBA32 Texture2D, turning and
 * mirroring the pixels instead of moving a UI element. Construction runs Init, which creates the
 * WebCamTexture and calls Play to subscribe Update to UpdateCaller, and then allocates
 * WebCamImage. On each frame the camera delivers, UpdateRotation first resizes WebCamImage if the
 * angle or size changed. The frame is then copied with the rotation and mirror that match the
 * video angle. CaptureCurrentFrame returns a clone of WebCamImage.
 */
using UnityEngine;
using System;


public class WebcamTextureManager
{

	/// <summary>
	/// Reused and overwritten on every updated frame, with width and height swapped while the video
	/// angle is 90 or 270. CaptureCurrentFrame hands out a clone instead.
	/// </summary>
	public Texture2D WebCamImage;

	public System.Action OnCameraSizeChanged = null;
	public System.Action OnCameraDeviceChanged = null;
	public CameraMirrorPlatformRule CameraMirrorRule = CameraMirrorPlatformRule.AnyPlatform;

	private WebCamTexture WebCamTexture = null;
	private int VideoRotationAngleNormalized = 0;
	private int ImageRotationAnglePrevFrame = 0;
	private Vector2 CamSizePrevFrame;
	private bool StartWithFrontCamera = false;

	public WebcamTextureManager(System.Action onCameraSizeChanged, bool startWithFrontCamaera = false, CameraMirrorPlatformRule cameraMirrorRule = CameraMirrorPlatformRule.AnyPlatform)
	{
		CameraMirrorRule = cameraMirrorRule;
		StartWithFrontCamera = startWithFrontCamaera;
		OnCameraSizeChanged = onCameraSizeChanged;

		Init();

		// Sized from whatever the texture reports right after Play. UpdateRotation resizes it when
		// the reported size or angle later changes.
		WebCamImage = new Texture2D(WebCamTexture.width, WebCamTexture.height, TextureFormat.RGBA32, false);

		// Passing false keeps the callback given to this constructor from being invoked during
		// construction.
		UpdateRotation(false);

		OnDeviceChange();
	}

	private void Init(string startingDevice=null)
	{
		if (WebCamTexture != null) {
			Debug.Log ("Init was called when WebCamTexture was not killed");
			return;
		}

		if (StartWithFrontCamera && startingDevice==null)
		{
			WebCamTexture = new WebCamTexture(GetFrontFacingDevice().name, 1280, 720);
		}else
		if (startingDevice == null)
		{
			WebCamTexture = new WebCamTexture(1280, 720);
		}else
		{
			WebCamTexture = new WebCamTexture(startingDevice, 1280, 720);
		}

		WebCamTexture.filterMode = FilterMode.Trilinear;

		Play();	//We need to call Play to force the camera permissions request
	}


	//------ PHOTO

	public Texture2D CaptureCurrentFrame()
	{
		return Texture2DTools.Clone(WebCamImage);
	}

	//------ PLAY AND STOP

	public void Stop()
	{
		if (WebCamTexture == null)
		{
			return;
		}

		// A texture that is not playing is neither stopped nor destroyed, so the next Play reuses
		// it rather than going through Init.
		if (!WebCamTexture.isPlaying)
		{
			return;
		}

		WebCamTexture.Stop();
		UpdateCaller.UnSubscriveToUpdate(Update);

		MonoBehaviour.Destroy(WebCamTexture);
		WebCamTexture = null;
	}

	public void Play(string startingDevice)
	{
		// Without a texture, Init builds one, and its own Play call subscribes Update.
		if (WebCamTexture == null)
		{
			Init(startingDevice);
			return;
		}

		if (startingDevice != null)
		{
			WebCamTexture.deviceName = startingDevice;
		}

		WebCamTexture.Play();

		UpdateCaller.SubscriveToUpdate(Update);
	}

	public void Play()
	{
		Play (null);
	}

	public bool IsPlaying()
	{
		if (WebCamTexture == null)
		{
			return false;
		}

		return WebCamTexture.isPlaying;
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

		// Runs first so WebCamImage has the frame's dimensions before pixels are written into it.
		UpdateRotation();

		

		if (VideoRotationAngleNormalized==0)
		{
			if (ShouldMirrorHorizontally())
			{
				Texture2DTools.MirrorPixels(WebCamTexture, WebCamImage, ShouldMirrorHorizontally(), false);
			}else
			{
				Texture2DTools.CopyPixelsTo(WebCamTexture, WebCamImage);
			}
		}

		if (VideoRotationAngleNormalized==90)
		{
			// The pixels are turned opposite to the video angle, so 90 uses Deg270 and 270 uses
			// Deg90.
			Texture2DTools.RotateOrMirrorPixels(WebCamTexture, WebCamImage, TextureRotationAngle.Deg270, ShouldMirrorHorizontally());
		}

		if (VideoRotationAngleNormalized==270)
		{
			Texture2DTools.RotateOrMirrorPixels(WebCamTexture, WebCamImage, TextureRotationAngle.Deg90, ShouldMirrorHorizontally());
		}

		if (VideoRotationAngleNormalized==180)
		{
			Texture2DTools.RotateOrMirrorPixels(WebCamTexture, WebCamImage, TextureRotationAngle.Deg180, ShouldMirrorHorizontally());
		}
	}

	//------ RESOLUTION AND ROTATION

	private void UpdateRotation(bool callCameraSizeEvent = true)
	{
		VideoRotationAngleNormalized = RotationTools.NormalizeAngle(WebCamTexture.videoRotationAngle);

		// Nothing is resized while both the angle and the approximate size match the last frame.
		// CamSizePrevFrame starts at (0, 0).
		if (VideoRotationAngleNormalized == ImageRotationAnglePrevFrame &&
			FloatTools.IsApproximately(CamSizePrevFrame.x,WebCamTexture.width) && FloatTools.IsApproximately(CamSizePrevFrame.y,WebCamTexture.height))
		{
			return;
		}

		// At 90 and 270 the image swaps axes, so a 1280 by 720 frame at 90 makes WebCamImage 720
		// by 1280.
		if (VideoRotationAngleNormalized == 90 || VideoRotationAngleNormalized == 270)
		{
			WebCamImage.Resize(WebCamTexture.height, WebCamTexture.width, TextureFormat.RGBA32, false);
		}

		if (VideoRotationAngleNormalized == 0 || VideoRotationAngleNormalized == 180)
		{
			WebCamImage.Resize(WebCamTexture.width, WebCamTexture.height, TextureFormat.RGBA32, false);
		}

		if (OnCameraSizeChanged != null && callCameraSizeEvent)
		{
			OnCameraSizeChanged();
		}
		// The cached values are stored after the callback, and they are stored even when the event
		// is suppressed.
		ImageRotationAnglePrevFrame = VideoRotationAngleNormalized;
		CamSizePrevFrame = new Vector2(WebCamTexture.width, WebCamTexture.height);
	}

	//----- CAMERA DEVICE

	public void ChangeDevice(WebCamDevice device)
	{
		ChangeDevice(device.name);
	}

	public void ChangeDevice(string deviceName)
	{
		// Stop only destroys a playing texture. If it was not playing, Play sets deviceName on the
		// existing texture and plays it.
		Stop();
		Play(deviceName);

		OnDeviceChange();
	}

	private void OnDeviceChange()
	{
		if (OnCameraDeviceChanged != null)
		{
			OnCameraDeviceChanged ();
		}
	}
		
	public void ChangeToFrontFacingDevice()
	{
		// The first front-facing device wins; with none, nothing changes.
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
			// A default WebCamDevice is not front-facing, so mirroring stays off when there is no
			// texture or no listed device name.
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
			// The first device is the fallback when none is front-facing.
			if (i==0)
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

	private bool ShouldMirrorHorizontally()
	{
		// Mirroring applies only to a front-facing camera: under AnyPlatform on every platform,
		// and under OnlyMobile on mobile platforms.
		return CurrentDeviceIsFrontFacing() && (
			(CameraMirrorRule == CameraMirrorPlatformRule.OnlyMobile && Application.isMobilePlatform) ||
			CameraMirrorRule == CameraMirrorPlatformRule.AnyPlatform
		);
	}
}
