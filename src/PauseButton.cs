/*
 * Turns a touch on its GUI texture into a PauseGame message while the object is active, counting
 * only a finger that goes down and comes up on the texture.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {
	
	private bool buttonHasTouch;
	
	/* MonoBehaivour Methods */
	
	void Awake () {
		TouchManager.AddListener(TouchTypes.TOUCH_FINGER_UP, this);
	}
	
	public bool OnTap(Vector2 vecPosition){
		
		if(gameObject.active && guiTexture.HitTest(vecPosition)){
			return true;
		}
		return false;
	}
	
	public bool OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{	
	    if (gameObject.active && guiTexture.HitTest(fingerPos))
	    {
			buttonHasTouch = true;
	        return true;
	    }
	    return false;
	}
	
	public bool OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
	    // buttonHasTouch is set only by a finger-down on the texture, so a finger that slides onto
	    // the button from elsewhere and lifts does nothing.
	    if (gameObject.active && buttonHasTouch && guiTexture.HitTest(fingerPos))
	    {
			buttonHasTouch = false;
	        OnButtonPressed();
	        return true;
	    }
		return false;
	}
	
	void OnButtonPressed(){
		Messenger.postMessage(MessageType.PauseGame);
	}
}
