using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The passenger car's seat buttons, and the passengers that wait at, board at and get off at the
/// passenger stations.
/// </summary>
public class PassengerGui : MonoBehaviour
{
	private List<SeatButton> seats = new List<SeatButton>();
	private GameObject lastStation;
	private GameObject currentStation;

	void Awake()
	{
		// The seats start vacant and hidden, without a sound.
		foreach (Transform child in transform)
		{
			SeatButton seat = child.GetComponent<SeatButton>();
			seat.silent = true;
			seat.setState(SeatButton.vacant);
			seat.silent = false;
			seat.hideQuick();
			seats.Add(seat);
		}
		Messenger.addListener(MessageType.CloseDoor, CloseDoor);
	}

	public void placePassengerAtNextStation(GameObject station)
	{
		passengerAt(Utils.NextTrackEventObject(station, TrackEventType.PassengerStation)).SetActiveRecursively(true);
		lastStation = station;
	}

	public void removePassengerFromLastStation(GameObject station)
	{
		passengerAt(lastStation).SetActiveRecursively(false);
		currentStation = station;
	}

	public void trainArrivedAtStation()
	{
		foreach (SeatButton seat in seats)
			seat.show(0);
		spawnerAt(currentStation).Activate();
	}

	public void trainIsLeavingStation()
	{
		foreach (SeatButton seat in seats)
			seat.hideQuick();
		spawnerAt(currentStation).Deactivate();
	}

	// Sends the first vacant seat to willBeOccupied; false when every seat is taken.
	public bool seatPassenger()
	{
		foreach (SeatButton seat in seats)
		{
			if (seat.isVacant())
			{
				seat.setState(SeatButton.willBeOccupied);
				return true;
			}
		}
		return false;
	}

	// The passenger in an occupied seat gets off at the current station.
	public void SeatButtonPressed(SeatButton seat)
	{
		if (seat.getState() != SeatButton.occupied)
			return;
		seat.setState(SeatButton.willBeVacant);
		GameObject passenger = passengerAt(currentStation);
		passenger.SetActiveRecursively(true);
		passenger.animation.Play("leave");
	}

	// Posted at the end of the board and leave clips.
	void CloseDoor()
	{
		foreach (SeatButton seat in seats)
		{
			if (seat.getState() == SeatButton.willBeOccupied)
			{
				seat.setState(SeatButton.occupied);
				passengerAt(currentStation).SetActiveRecursively(false);
			}
			else if (seat.getState() == SeatButton.willBeVacant)
			{
				seat.setState(SeatButton.vacant);
			}
		}
	}

	private static GameObject passengerAt(GameObject station)
	{
		return station.transform.Find("PassengerSpawner/Passenger").gameObject;
	}

	private static PassengerSpawner spawnerAt(GameObject station)
	{
		return station.transform.Find("PassengerSpawner").GetComponent<PassengerSpawner>();
	}
}
