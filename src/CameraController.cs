using UnityEngine;

/// <summary>
/// Switches between the first and third person cameras and a station's fixed camera, enabling only
/// the chosen one and posting its type.
/// </summary>
public class CameraController : MonoBehaviour
{
	public Camera FirstPersonCamera;
	public Camera ThirdPersonCamera;
	public static string currentCameraType;

	private Camera activeCamera;
	// Where SetFixedCamera(null, false) goes back to.
	private Camera cameraBeforeFixed;
	private string cameraTypeBeforeFixed;

	void Awake()
	{
		Messenger.addListener(MessageType.ChangeActiveCamera, ChangeActiveCamera);
		Messenger<Camera, bool>.addListener(MessageType.SetFixedCamera, SetFixedCamera);
		Messenger<float, TrackEventType>.addListener(MessageType.OnNearingStation, OnNearingStation);
	}

	void Start()
	{
		setActiveCamera(ThirdPersonCamera, CameraType.ThirdPerson);
	}

	void ChangeActiveCamera()
	{
		if (currentCameraType == CameraType.FirstPerson)
			setActiveCamera(ThirdPersonCamera, CameraType.ThirdPerson);
		else
			setActiveCamera(FirstPersonCamera, CameraType.FirstPerson);
	}

	void SetFixedCamera(Camera camera, bool isFixed)
	{
		if (isFixed)
		{
			if (currentCameraType != CameraType.Fixed)
			{
				cameraBeforeFixed = activeCamera;
				cameraTypeBeforeFixed = currentCameraType;
			}
			setActiveCamera(camera, CameraType.Fixed);
		}
		else if (currentCameraType == CameraType.Fixed)
		{
			setActiveCamera(cameraBeforeFixed, cameraTypeBeforeFixed);
		}
	}

	// Nearing a camera-switch point pulses the camera button.
	void OnNearingStation(float time, TrackEventType type)
	{
		if (type == TrackEventType.CameraSwitch)
			Messenger.postMessage(MessageType.PulseButton);
	}

	void setActiveCamera(Camera camera, string cameraType)
	{
		FirstPersonCamera.enabled = false;
		ThirdPersonCamera.enabled = false;
		if (activeCamera)
			activeCamera.enabled = false;
		camera.enabled = true;
		activeCamera = camera;
		currentCameraType = cameraType;
		Messenger<string>.postMessage(MessageType.OnActiveCameraChanged, cameraType);
	}
}
