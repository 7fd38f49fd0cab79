/*
 * Once activated, listens for finger-up touches and posts CargoBoxTouched with a null payload when
 * the object picked under the finger is itself.
 */
using UnityEngine;

public class CraneTouchArea : MonoBehaviour {
	
	public void Activate(){
		TouchManager.AddListener(TouchTypes.TOUCH_FINGER_UP, this);
	}
	
	public void Deactivate(){
		TouchManager.RemoveListener(this);
	}
	
	public bool OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown){
		GameObject hit = Utils.PickObject(fingerPos);
		if(hit == gameObject){
			Messenger<CargoControl>.postMessage(MessageType.CargoBoxTouched,null);
			return true;
		}
		return false;
	}
}
