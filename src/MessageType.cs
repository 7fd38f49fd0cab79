/// <summary>
/// The messages posted through Messenger.
/// </summary>
public enum MessageType
{
	ChangeActiveCamera,
	OnActiveCameraChanged,
	SetFixedCamera,
	ShowCameraButton,
	PulseButton,
	ShowSpeedLever,
	ChangeTargetTrainSpeed,
	StopAtTime,
	TrainBreakTime,
	OnNearingStation,
	OnStoppedStation,
	OnLeavingStation,
	CargoBoxTouched,
	CloseDoor,
	PauseGame
}
