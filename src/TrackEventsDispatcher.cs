/*
 * Turns the train's position along its looping track animation into per-event phases and
 * broadcasts them. Each frame UpdateState compares the lap position from TrainController with the
 * current event time and moves through Inbetween, Arriving, optionally Stopped, and Departing.
 * Each state's entry actions run once, on the frame after the state is set. Those actions post
 * OnNearingStation, OnStoppedStation or OnLeavingStation and call the matching
 * TrackEventController method on the event's object, if there is one.
 */
using System.Collections.Generic;
using UnityEngine;

public enum TrainState
{
	Undefined = -1,
	Inbetween,
	Arriving,
	Stopped,
	Departing
}

public class TrackEventsDispatcher : MonoBehaviour
{
    public TrainState CurrentState;
	private TrainState PreviousState;
	
	/// <summary>
	/// Normalized lap positions of the events. Awake sorts only this list, so types and objects
	/// stay paired with their times only if the times are entered in ascending order.
	/// </summary>
	public List<float> TrackEventsTime = new List<float>
	{
		0.010684f, 
		0.198081f, 
		0.256117f, 
		0.356f, 
		0.3933104f, 
		0.42f, 
		0.474618f, 
		0.669313f, 
		0.777784f
	};
	
	public List<TrackEventType> TrackEventsType = new List<TrackEventType>
	{
		TrackEventType.CargoStation, 
		TrackEventType.PassengerStation, 
		TrackEventType.CargoStation, 
		TrackEventType.CameraSwitch, 
		TrackEventType.CameraSwitch,
		TrackEventType.CameraSwitch,
		TrackEventType.PassengerStation, 
		TrackEventType.CargoStation, 
		TrackEventType.PassengerStation
	};
	
	/// <summary>
	/// May be empty. When it is not, it needs an entry for every event index or UpdateState throws,
	/// though an entry may be null.
	/// </summary>
	public List<GameObject> TrackEventObjects = new List<GameObject>();
	
	/// <summary>
	/// Arrival starts this fraction of a lap before the event time; DepartureTime is how far past
	/// the event Departing lasts.
	/// </summary>
	public float ArrivalTime = 0.04f;
	public float DepartureTime = 0;
	public double Epsilon = 0.00005;
	
	
	private TrainController trainCtrl;
	/// <summary>
	/// Index of the current or next event in the parallel lists; it wraps to 0 after the last one.
	/// </summary>
	private int stationIndex = 0;

	
	void Awake()
	{
		// Initial state is inbetween
		PreviousState = TrainState.Undefined;
		CurrentState = TrainState.Inbetween;
		
		GameObject trainObj = GameObject.Find("/Train");
		
		trainCtrl = trainObj.GetComponent<TrainController>();

		TrackEventsTime.Sort();
	}

	void Start()
	{
		// initialize stationIndex
		float t = trainCtrl.AnimationNormalizedTime;
		// Example: with the default position 0.05, the first time 0.010684 is skipped and
		// stationIndex becomes 1. Past 0.777784 the loop runs to 9 and the modulo wraps it to 0.
		stationIndex = 0;
		// Skips the events behind t, wrapping to 0 past the last one.
		while(stationIndex < TrackEventsTime.Count && t > TrackEventsTime[stationIndex])
		{
			stationIndex++;
		}
		stationIndex %= TrackEventsTime.Count;
	}
	
	void Update()
	{
		UpdateState();
	}

	void UpdateState()
	{
		float t = trainCtrl.AnimationNormalizedTime;
		TrackEventController trackEventCtrl = null;
		if (TrackEventObjects.Count > 0 && TrackEventObjects[stationIndex])
		{
			trackEventCtrl = TrackEventObjects[stationIndex].GetComponent<TrackEventController>();
		}
		// Are we inbetween stations.
		if (CurrentState == TrainState.Inbetween)
		{
			if (PreviousState != CurrentState)
			{
				PreviousState = CurrentState;
			}
			
			// Example: event 0 at 0.010684 minus 0.04 is -0.029316, which wraps to 0.970684, so
			// arrival begins near the end of the previous lap.
			float stationArrivalTime = TrackEventsTime[stationIndex] - ArrivalTime;
			if (stationArrivalTime < 0)
			{
				stationArrivalTime = 1 + stationArrivalTime;
			}
			
			if (t >= stationArrivalTime)
			{
				CurrentState = TrainState.Arriving;
			}
		}
		
		// are we arriving to a station ?
		else if (CurrentState == TrainState.Arriving)
		{
			if (PreviousState != CurrentState)
			{
				PreviousState = CurrentState;

                Messenger<float, TrackEventType>.postMessage(MessageType.OnNearingStation, TrackEventsTime[stationIndex], TrackEventsType[stationIndex]);
				if (trackEventCtrl)
				{
					trackEventCtrl.Arriving();
				}
			}
			
			
			// The train counts as stopped only when the position lies within Epsilon of the event
			// and speed has reached zero within Epsilon.
			if( (TrackEventsTime[stationIndex] - Epsilon <= t) && (t <= TrackEventsTime[stationIndex] + Epsilon))
			{
				if(trainCtrl.TrainSpeed - Epsilon <= 0)
				{
					CurrentState = TrainState.Stopped;
				}
			}
			else if ((t - TrackEventsTime[stationIndex] > Epsilon) && (t - TrackEventsTime[stationIndex] < 0.5))
			{
				// Passing more than Epsilon beyond the event without stopping goes straight to
				// Departing. The 0.5 cap keeps a wrapped arrival, such as t 0.98 against event
				// 0.010684, from counting as already past.
				CurrentState = TrainState.Departing;
			}
		}
		
		// are we stopped in a station ?
		else if (CurrentState == TrainState.Stopped)
		{
			if (PreviousState != CurrentState)
			{
				PreviousState = CurrentState;
                Messenger.postMessage(MessageType.OnStoppedStation);
				if (trackEventCtrl)
				{
					trackEventCtrl.Stopped();
				}
			}
			
			// Leaves once the position moves past the event or any speed returns; this relies on
			// TrainController snapping speed to exactly 0.
			if( t > (TrackEventsTime[stationIndex] + Epsilon) || trainCtrl.TrainSpeed > 0)
			{
                CurrentState = TrainState.Departing;
			}
		}
		
		// are we departing a station ?
		else if (CurrentState == TrainState.Departing)
		{
			
			if (PreviousState != CurrentState)
			{
				PreviousState = CurrentState;
                // Unlike OnNearingStation, this carries the event index rather than its time.
                Messenger<int, TrackEventType>.postMessage(MessageType.OnLeavingStation, stationIndex, TrackEventsType[stationIndex]);
				if (trackEventCtrl)
				{
					trackEventCtrl.Departing();
				}
			}
			
			// With DepartureTime 0, Inbetween resumes on the first frame past the event time and
			// the index moves to the next event.
			if (t > TrackEventsTime[stationIndex] + DepartureTime)
			{
				CurrentState = TrainState.Inbetween;
				stationIndex++;
				if (stationIndex >= TrackEventsTime.Count)
				{
					stationIndex = 0;
				}
			}
		}
		
	}
}
