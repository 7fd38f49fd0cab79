/*
 * Turns its object into a horn trigger: camera change messages register it with TouchManager for
 * third-person or fixed cameras and unregister it otherwise, and a tap on it honks the train horn
 * for one second.
 */
using UnityEngine;

public class ThirdPersonHornBlower : MonoBehaviour {
	
	void Awake(){
		//register for camera change messages
		Messenger<string>.addListener(MessageType.OnActiveCameraChanged, OnActiveCameraChanged);
	}
	
	public void Activate(){
		TouchManager.AddListener(TouchTypes.TOUCH_FINGER_UP, this);
	}
	
	public void Deactivate(){
		TouchManager.RemoveListener(this);
	}
	
	void OnActiveCameraChanged(string cameraType){
		bool cameraIs3rdPerson = cameraType == CameraType.ThirdPerson || cameraType == CameraType.Fixed;
		if(cameraIs3rdPerson){
			Activate();
		}else{
			Deactivate();
		}
	}
	
	public bool OnTap(Vector2 fingerPos)
	{
	 	GameObject hit = Utils.PickObject(fingerPos);
		if(hit == gameObject){
			GameObject.Find("/Train").GetComponent<HornHandleController>().honkHornForTime(1f);
			return true;
		}
		return false;
	}
}
