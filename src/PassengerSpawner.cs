using UnityEngine;

/// <summary>
/// Makes the object a tap target that forwards a finger-up on itself to the Passenger on its first
/// child.
/// </summary>
public class PassengerSpawner : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void Activate()
	{
		// TouchManager sends every callback this defines, OnFingerDown too, whatever the type given.
		TouchManager.AddListener(TouchTypes.TOUCH_FINGER_UP, this);
	}
	
	public void Deactivate()
	{
		TouchManager.RemoveListener(this);
	}
	
	public bool OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		GameObject pickedObject = Utils.PickObject(fingerPos);
		if(gameObject == null)
		{
			return false;
		}

		if(pickedObject == gameObject)
		{
			return true;
		}

		return false;
	}

	public bool OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		GameObject pickedObject = Utils.PickObject(fingerPos);
		if (pickedObject == gameObject)
		{
			// Assumes the first child carries a Passenger component.
			transform.GetChild(0).GetComponent<Passenger>().passengerWasTouched();
			return true;
		}
		return false;
	}
}
