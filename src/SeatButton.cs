/*
 * A seat toggle with four string states. setState records the state, switches touch listening and
 * starts the matching iTween animation on the first child. Touches are heard only in the settled
 * occupied and vacant states, so a seat that is turning or bouncing cannot be pressed. A release
 * hands the button to PassengerGui.SeatButtonPressed.
 */
using UnityEngine;
using System.Collections;

public class SeatButton : NiceButton 
{
    public const string willBeOccupied  = "willBeOccupied";
    public const string occupied        = "occupied";
    public const string willBeVacant    = "willBeVacant";
    public const string vacant          = "vacant";

    public int seatNumber = 0;
    public string passengerName;
    private string state;  

    public bool silent = false;

	// Use this for initialization
	void Awake () 
	{
		// A source is added only when none exists, so a preset AudioSource keeps its settings; the
		// audio property used below reads this component.
		if (gameObject.GetComponent<AudioSource>() == null) 
		{
			gameObject.AddComponent<AudioSource>();
			gameObject.GetComponent<AudioSource>().priority = 128;
		}
	}
	
	public void setState(string inState)
	{
		state = inState;	

		// The state is stored before the switch, so a string matching none of the constants is
		// still returned by getState but changes nothing else.
		switch(inState)
		{
		case willBeOccupied:
			TouchManager.RemoveListener(this);	
			goToWillBeOccupiedState();
			break;
		case occupied:
			TouchManager.AddListener(TouchTypes.TOUCH_FINGER_UP, this);
			goToOccupiedState();
			break;
		case willBeVacant:
			TouchManager.RemoveListener(this);	
			goToWillBeVacantState();
			break;
		case vacant:
			TouchManager.AddListener(TouchTypes.TOUCH_FINGER_UP, this);	
			goToVacantState();
			break;
		}
	}

	public string getState()
	{
		return state;
	}

    private void goToWillBeOccupiedState()
    {
        // Moving to willBeOccupied bounces and turns to 180 right away; occupied later stops the
        // bounce, and its own 180 turn leaves the button where it is.
        jump();
        rotateToAngle(180);

        AudioClip soundToPlay = Resources.Load("Sounds/btn_flip") as AudioClip;
        audio.PlayOneShot(soundToPlay);
    }

    private void goToOccupiedState()
    {
        GameObject button = transform.GetChild(0).gameObject;
        // Stopping the bounce by name leaves the child wherever the punch left it, so its local
        // position is reset to zero.
        iTween.StopByName(button, "bounce");
        button.transform.localPosition = Vector3.zero;

        rotateToAngle(180);
    }

    private void goToWillBeVacantState()
    {
        jump();
    }

    private void goToVacantState()
    {
        rotateToAngle(0);
        GameObject button = transform.GetChild(0).gameObject;
        iTween.StopByName(button, "bounce");
        button.transform.localPosition = Vector3.zero;

        // silent suppresses only this flip sound.
        if (!silent) 
        {
            AudioClip soundToPlay = Resources.Load("Sounds/btn_flip") as AudioClip;
            audio.PlayOneShot(soundToPlay);
        }
    }

    private void jump()
    {
        GameObject button = transform.GetChild(0).gameObject;

        Hashtable args = new Hashtable();
        // Punches the child 0.5 units up in local space over 1.2 s and loops it. The name bounce
        // lets the occupied and vacant states stop it.
        args.Add("y", 0.5f);
        args.Add("isLocal", true);
        args.Add("time", 1.2f);
        args.Add("looptype", "loop");
        args.Add("name", "bounce");
        iTween.PunchPosition(button, args);
    }

    private void rotateToAngle(int angle)
    {
        GameObject button = transform.GetChild(0).gameObject;

        Hashtable rotateToArgs = new Hashtable();
        // Only y takes the requested angle; x and z are read from this object's local rotation.
        // The tween runs on the child over 0.8 s with a bounce ease.
        rotateToArgs.Add("rotation", new Vector3(gameObject.transform.localRotation.x, angle, gameObject.transform.localRotation.z));
        rotateToArgs.Add("isLocal", true);
        rotateToArgs.Add("time", 0.8f);
        rotateToArgs.Add("easeType", "easeOutBounce");
        rotateToArgs.Add("name", "turn");
        iTween.RotateTo(button, rotateToArgs);
    }

    public bool isVacant()
    {
        // Transitional states count as not vacant, so willBeVacant returns false.
        if (state == SeatButton.vacant)
        {
            return true;
        }
        return false;
    }

	public override void buttonReleased()
	{
		// Overrides NiceButton's release handler and looks PassengerGui up by object name on every
		// release.
		GameObject.Find("PassengerCarageGroup").GetComponent<PassengerGui>().SeatButtonPressed(this);
	}
}
