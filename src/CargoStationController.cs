using UnityEngine;

public class CargoStationController : TrackEventController {
	
	public Camera StationCamera;
	private GameObject lookAtTarget;
	private TrainController trainCtrl;
	
	private CargoCrane crane;
	private bool signalledToStop, didStop;
	
	void Awake(){
		lookAtTarget = GameObject.Find("/Train/CargoCarLookAtTarget");
		// Expects the child path CraneGroup/CargoCrane under this station; a missing child fails
		// in Awake.
		GameObject g = transform.Find("CraneGroup/CargoCrane").gameObject;
		crane = g.GetComponent<CargoCrane>();
		trainCtrl = GameObject.Find("/Train").GetComponent<TrainController>();
		//first one
		if(name == "CargoStation1" )
			crane.placeCargoAtNextStation(gameObject);
	}
	// Update is called once per frame
	void Update () {
		if(StationCamera)
			StationCamera.transform.LookAt(lookAtTarget.transform);
	}
	
	public override void Arriving(){
		crane.arriving();
		// Listens for StopAtTime only between Arriving and Departing, so a stop signal at another
		// station is not handled here.
		Messenger<float>.addListener(MessageType.StopAtTime, OnStopAtTime);
	}
	
	public override void Departing(){
		crane.departed(gameObject);
		
		//show the speed lever
		Messenger<bool>.postMessage(MessageType.ShowSpeedLever, true);
		// Signalled but never stopped: OnStopAtTime hid the camera button and Stopped never showed
		// it again, so it is restored here. Both flags reset for the next pass.
		if(signalledToStop && !didStop){
			Messenger<bool>.postMessage(MessageType.ShowCameraButton, true);
		}
		signalledToStop = didStop = false;
			
		// Removed here so the listener added in Arriving is not left behind and not added twice on
		// the next arrival.
		Messenger<float>.removeListener(MessageType.StopAtTime, OnStopAtTime);
		if(StationCamera)
			Messenger<Camera, bool>.postMessage(MessageType.SetFixedCamera, null, false);
	}
	
	private void OnStopAtTime(float stopTime){
		signalledToStop = true;
		// Hidden while the train is stopping; Stopped or Departing shows it again.
		Messenger<bool>.postMessage(MessageType.ShowCameraButton, false);
		
		//hide the speed lever
		Messenger<bool>.postMessage(MessageType.ShowSpeedLever, false);
		
		if(StationCamera)
			Messenger<Camera, bool>.postMessage(MessageType.SetFixedCamera, StationCamera, true);
	}
	
	public override void Stopped(){
		didStop = true;
		// Records which station the train stopped at by object name.
		trainCtrl.myCargoStation = gameObject.name;
		crane.stopped();
		Messenger<bool>.postMessage(MessageType.ShowCameraButton, true);
	}
	
	private static GameObject getChildByName(GameObject go, string name) {
		Transform transform = go.GetComponent<Transform>();
		foreach(Transform child in transform){
			if(child.gameObject.name == name)
				return child.gameObject;
		}
		return null;
	}
}
