using UnityEngine;

/// <summary>
/// The crane of a cargo station: loads the cargo waiting here onto the train, or unloads the
/// train's cargo here, through its button or its touch area while the train stands here.
/// </summary>
public class CargoCrane : MonoBehaviour
{
	private CargoCraneButton button;
	private CraneTouchArea touchArea;
	private GameObject cargo;
	private TrainController trainCtrl;
	private bool didUnload;

	void Awake()
	{
		button = transform.Find("CargoCraneButton").GetComponent<CargoCraneButton>();
		touchArea = transform.Find("CraneTouchArea").GetComponent<CraneTouchArea>();
		cargo = transform.Find("Cargo").gameObject;
		trainCtrl = GameObject.Find("/Train").GetComponent<TrainController>();
	}

	// Shows the cargo of the next cargo station after this one; called before that crane's Awake.
	public void placeCargoAtNextStation(GameObject station)
	{
		GameObject next = Utils.NextTrackEventObject(station, TrackEventType.CargoStation);
		next.transform.Find("CraneGroup/CargoCrane/Cargo").gameObject.SetActiveRecursively(true);
	}

	public void arriving()
	{
		Messenger<CargoControl>.addListener(MessageType.CargoBoxTouched, OnCargoBoxTouched);
	}

	// Offers the crane when there is cargo to load or to unload here.
	public void stopped()
	{
		if (cargo.active != trainCtrl.HasCargo)
		{
			button.showButton();
			touchArea.Activate();
		}
	}

	public void craneButtonPressed()
	{
		if (trainCtrl.HasCargo)
		{
			trainCtrl.HasCargo = false;
			cargo.SetActiveRecursively(true);
			didUnload = true;
		}
		else
		{
			trainCtrl.HasCargo = true;
			cargo.SetActiveRecursively(false);
		}
		button.hide(0);
		touchArea.Deactivate();
	}

	// The cargo unloaded here is taken away, and the next one waits at the next cargo station.
	public void departed(GameObject station)
	{
		Messenger<CargoControl>.removeListener(MessageType.CargoBoxTouched, OnCargoBoxTouched);
		button.hideQuick();
		touchArea.Deactivate();
		if (didUnload)
		{
			didUnload = false;
			cargo.SetActiveRecursively(false);
			placeCargoAtNextStation(station);
		}
	}

	void OnCargoBoxTouched(CargoControl cargoControl)
	{
		craneButtonPressed();
	}
}
