/*
 * Runs a passenger station's camera and passenger hand-off as TrackEventsDispatcher reports the
 * train arriving, stopping and departing here. Arriving subscribes OnStopAtTime to StopAtTime and
 * Departing removes it, so a stop request hides the lever and camera button and takes over the
 * view only while this station is current. Each phase is also reported to PassengerGui.
 */
using UnityEngine;

public class PassengerStationController : TrackEventController 
{
	public Camera StationCamera;

	private GameObject lookAtTarget;
	private PassengerGui passengerGui;
	private bool signalledToStop = false;
	private bool didStop = false;

	void Awake()
	{
        // These are full-path lookups, so renaming any node in the train hierarchy leaves them
        // null and later calls throw.
        lookAtTarget = GameObject.Find("/Train/PassangerCarLookAtTarget");

        GameObject passengerCarageGrp = GameObject.Find("/Train/locomotive_joint/cole_wagon_joint/cargo_wagon_joint/passanger_wagon_joint/PassengerCar/PassengerCarageGroup");
        passengerGui = passengerCarageGrp.GetComponent<PassengerGui>();

        // Only the station with this name places a passenger when the scene loads; other stations
        // get one through Departing.
        if (gameObject.name == "PassengerStation3") 
        {
			passengerGui.placePassengerAtNextStation(gameObject);
        }
	}

	void Update()
	{
		if (StationCamera) 
		{
			StationCamera.transform.LookAt(lookAtTarget.transform);
		}
	}
	
	public override void Arriving()
	{
		passengerGui.removePassengerFromLastStation(gameObject);
		Messenger<float>.addListener(MessageType.StopAtTime, OnStopAtTime);
	}
	
	public override void Departing()
	{
		passengerGui.trainIsLeavingStation();
		passengerGui.placePassengerAtNextStation(gameObject);

		Messenger<bool>.postMessage(MessageType.ShowSpeedLever, true);

		// A stop was requested but the train left without stopping, so the camera button hidden in
		// OnStopAtTime is shown again. Both flags reset for the next pass.
		if (signalledToStop && !didStop) 
		{
			Messenger<bool>.postMessage(MessageType.ShowCameraButton, true);
		}
		signalledToStop = didStop = false;

		Messenger<float>.removeListener(MessageType.StopAtTime, OnStopAtTime);
		if (StationCamera) 
		{
			// Passing null and false releases the fixed view that OnStopAtTime set.
			Messenger<Camera, bool>.postMessage(MessageType.SetFixedCamera, null, false);
		}
	}

	private void OnStopAtTime(float stopTime)
	{
		signalledToStop = true;
		Messenger<bool>.postMessage(MessageType.ShowCameraButton, false);
		Messenger<bool>.postMessage(MessageType.ShowSpeedLever, false);
		if (StationCamera) 
		{
			Messenger<Camera, bool>.postMessage(MessageType.SetFixedCamera, StationCamera, true);
		}
	}
	
	public override void Stopped()
	{
		didStop = true;
		passengerGui.trainArrivedAtStation();
		Messenger<bool>.postMessage(MessageType.ShowCameraButton, true);
	}

}
