/// <summary>
/// The kinds of track event that TrackEventsDispatcher walks the train through.
/// </summary>
public enum TrackEventType
{
	CargoStation,
	PassengerStation,
	CameraSwitch
}
