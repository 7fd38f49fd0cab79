using System;
using UnityEngine;
using System.Collections;

//
// A touchable button.
//
// Animates when touched. Has button face textures bundled and instanced based on a string type.
//
public class NiceButton : MonoBehaviour
{
    public GameObject currentFace; // The face of the button currently displayed.

    /// <summary>
    /// Set by grow and cleared by shrink, so a finger moving across the edge rescales only once per
    /// crossing.
    /// </summary>
    bool isGrown; // Whether this button is currently animated.

    //
    // Ensures an audio source for this instance.
    //
    void Awake()
    {
        // Reuses an existing AudioSource and sets the volume only on one it added.
        if(GetComponent<AudioSource>() == null)
        {   
            gameObject.AddComponent<AudioSource>();
            audio.volume = 0.2f;
        }
    }

    //
    // Sets the face of the button.
    //
    public void setButtonFace(string type)
    {
        // Resources.Load needs a prefab of this name under a Resources folder; the instance name
        // is set to type so getButtonFace can compare it.
        GameObject face = Instantiate(Resources.Load(type, typeof(GameObject)), transform.position, transform.rotation) as GameObject;
        
        face.transform.parent = transform;
        face.name = type;
        
        // The new face is parented before the old one is destroyed; Destroy takes effect at frame
        // end, so GetChild(0) can still return the old face this frame.
        if (currentFace)
            Destroy(currentFace);
        
        currentFace = face;
    }

    //
    // Gets the face of the button.
    //
    public string getButtonFace()
    {
        if (currentFace)
            return currentFace.name;
        else
            return System.String.Empty;
    }

    //
    // Listen to TouchManager events.
    //    
	public void Activate(){
		// Only registered for finger-up; the down and move handlers run only if TouchManager
		// delivers them to this listener.
		TouchManager.AddListener(TouchTypes.TOUCH_FINGER_UP, this);
	}
	
	/* Stop listening to TouchManager events */
	public void Deactivate(){
		TouchManager.RemoveListener(this);
	}

    //
    // The button has been pressed.
    //
    public bool OnFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        GameObject hit = Utils.PickObject(fingerPos);
        if (hit == null)
            return false;

        if (gameObject == null)
            return false;

        // Grows before calling buttonPressed so overrides see the button already scaled up.
        if (hit == gameObject)
        {
            grow();
            buttonPressed();
            return true;
        }

        return false;
    }

    //
    // The button has been pressed and released.
    //
    public bool OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
	 	GameObject hit = Utils.PickObject(fingerPos);
		// Release outside the button neither shrinks nor fires buttonReleased; OnFingerMove
		// handles shrinking after leaving.
		if(hit == gameObject)
		{
            shrink();

            buttonReleased();
			return true;
		}
		
		return false;
	}

    //
    // The user has moved a 'held' finger.
    //
    public bool OnFingerMove(int fingerIndex, Vector2 fingerPos)
    {
        GameObject hit = Utils.PickObject(fingerPos);

        // finger is still inside our button but not grown
        if (hit == gameObject && !isGrown)
        {
            grow();
            return true;
        }

        // we exited our button and are currently grown
        if (hit != gameObject && isGrown)
        {
            shrink();            
            return true;
        }
        
        return false;
    }

    //
    // Button pressed callback.
    //
    public virtual void buttonPressed()
    {
    }

    //
    // Button released callback.
    //
    public virtual void buttonReleased()
    {
    }

    //
    // Shows the button.
    //
    public void show(float inDelay)
    {
        // Registers for touches before the animation, so the button can be pressed while it is
        // still appearing.
        Activate();

        // All animation acts on the first child, the face; a button with no face is only
        // activated.
        if (transform.GetChildCount() == 0)
            return;

        GameObject child = transform.GetChild(0).gameObject;

		
        if (!child)
            return;

        /* Ensure no previous state of the button is running */
        child.transform.localPosition = Vector3.zero;
        // Starting from zero scale makes the show always grow from nothing, even if a hide was
        // halfway done.
        child.transform.localScale = Vector3.zero;

        // Tweens are stopped by name so a new show cannot fight a running show or hide on the same
        // child.
        iTween.StopByName(child, "showScale");
        iTween.StopByName(child, "showJump");
        iTween.StopByName(child, "hideScale");
        iTween.StopByName(child, "hideJump");

        /* Animate position */
        Hashtable dict = new Hashtable();
        // A punch of 0.5 local units up, settling back to the start over 1.3 s.
        dict.Add("y", 0.5f);
        dict.Add("isLocal", true);
        dict.Add("time", 1.3f);
        dict.Add("delay", inDelay);
        dict.Add("name", "showJump");

        iTween.PunchPosition(child, dict);

        /* Animate scale */
        Hashtable dict1 = new Hashtable();
        // The appear sound plays when the scale tween starts, after inDelay, not when show is
        // called.
        dict1.Add("onstart", "playShowSound");
        dict1.Add("onstarttarget", gameObject);
        dict1.Add("x", 1.0f);
        dict1.Add("y", 1.0f);
        dict1.Add("z", 1.0f);
        dict1.Add("delay", inDelay);
        dict1.Add("time", 1.0f);
        // easeOutBack overshoots past scale 1 briefly before settling, giving the pop.
        dict1.Add("easeType", "easeOutBack");
        dict1.Add("name", "showScale");
        iTween.ScaleTo(child, dict1);
    }

    //
    // Plays a sound when a button appears.
    //
    void playShowSound()
    {
        AudioClip clip = Resources.Load("Sounds/btn_appear") as AudioClip;
        audio.PlayOneShot(clip);
    }

    //
    // Plays a sound when a button disappears.
    //
    void playHideSound()
    {
        AudioClip clip = Resources.Load("Sounds/btn_disappear") as AudioClip;
        audio.PlayOneShot(clip);
    }

    //
    // Hides the button.
    //
    public void hide(float inDelay)
    {
        // Stops listening first so the button cannot be pressed while it shrinks away.
        Deactivate();

        if (transform.GetChildCount() == 0)
            return;

        GameObject child = transform.GetChild(0).gameObject;

        if (!child)
            return;

        /* Ensure no previous state of the button is running */
        child.transform.localPosition = Vector3.zero;

        iTween.StopByName(child, "showScale");
        iTween.StopByName(child, "showJump");
        iTween.StopByName(child, "hideScale");
        iTween.StopByName(child, "hideJump");
        // Also stops a running grow or shrink, which would otherwise fight the shrink to zero.
        iTween.StopByName(child, "buttonScale");

        /* Animate position */
        Hashtable dict = new Hashtable();
        dict.Add("y", 0.5f);
        dict.Add("isLocal", true);
        dict.Add("time", 1.3f);
        dict.Add("delay", inDelay);
        dict.Add("name", "hideJump");

        iTween.PunchPosition(child, dict);

        /* Animate scale */
        Hashtable dict1 = new Hashtable();
        dict1.Add("onstart", "playHideSound");
        dict1.Add("onstarttarget", gameObject);
        dict1.Add("x", 0f);
        dict1.Add("y", 0f);
        dict1.Add("z", 0f);
        dict1.Add("delay", inDelay);
        dict1.Add("time", 1f);
        dict1.Add("name", "hideScale");
        iTween.ScaleTo(child, dict1);
    }

    //
    // Hides the button quickly without animation.
    //
    public void hideQuick()
    {
        Deactivate();

        if (transform.GetChildCount() == 0)
            return;

        GameObject child = transform.GetChild(0).gameObject;

        if (!child)
            return;

        /* Ensure no previous state of the button is running */
        iTween.StopByName(child, "showScale");
        iTween.StopByName(child, "showJump");
        iTween.StopByName(child, "hideScale");
        iTween.StopByName(child, "hideJump");
        iTween.StopByName(child, "buttonScale");

        // Zero scale leaves the face in place but invisible; show restores it.
        child.transform.localScale = Vector3.zero;
        child.transform.localPosition = Vector3.zero;
    }

    //
    // Grows the button in response to touch.
    //
    void grow()
    {
        // Assumes a face child exists; unlike show and hide there is no child-count check.
        GameObject child = transform.GetChild(0).gameObject;

        Hashtable dict = new Hashtable();
        // Pressed size is 15% larger than the rest size of 1.
        dict.Add("x", 1.15f);
        dict.Add("y", 1.15f);
        dict.Add("z", 1.15f);
        dict.Add("time", 0.4f);
        dict.Add("easeType", "easeOutBack");
        // Grow and shrink share the name buttonScale, so hide and hideQuick stop either.
        dict.Add("name", "buttonScale");
        
        iTween.ScaleTo(child, dict);
		
		isGrown = true;
    }

    //
    // Shrinks the button when touch is released.
    //
    void shrink()
    {
        GameObject child = transform.GetChild(0).gameObject;
        
        Hashtable dict = new Hashtable();
        dict.Add("x", 1f);
        dict.Add("y", 1f);
        dict.Add("z", 1f);
        dict.Add("time", 0.6f);
        dict.Add("easeType", "easeOutBack");
        dict.Add("name", "buttonScale");
        iTween.ScaleTo(child, dict);
		
		isGrown = false;
    }
}
