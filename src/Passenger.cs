using UnityEngine;

/// <summary>
/// A passenger waiting at a station; its clips board and leave end by closing the door.
/// </summary>
public class Passenger : MonoBehaviour
{
	// Boards into the first vacant seat; a hidden or walking passenger, or a full car, ignores it.
	public void passengerWasTouched()
	{
		if (!gameObject.active || animation.isPlaying)
			return;
		if (GameObject.Find("PassengerCarageGroup").GetComponent<PassengerGui>().seatPassenger())
			animation.Play("board");
	}
}
