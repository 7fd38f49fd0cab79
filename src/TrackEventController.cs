/*
 * Base for track event handlers; TrackEventsDispatcher calls Arriving, optionally Stopped, then
 * Departing.
 */
using UnityEngine;

public abstract class TrackEventController : MonoBehaviour
{
	public abstract void Arriving();
	public abstract void Stopped();
	public abstract void Departing();
}
