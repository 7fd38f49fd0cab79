/*
 * Moves the train by playing its looping run animation at TrainSpeed and handles braking to a
 * station. Each frame Update reads the lap position, eases TrainSpeed toward targetTrainSpeed, and
 * sets wheel spin and train sounds from it. Messages drive the rest: ChangeTargetTrainSpeed sets
 * the target, and OnNearingStation and OnLeavingStation arm and disarm station stops. A StopAtTime
 * request computes a braking time from the remaining distance and runs iTween value tweens, which
 * write TrainSpeed through OnUpdateTrainSpeed until PerformActionsOnStop zeroes it.
 */
using UnityEngine;

public class TrainController : MonoBehaviour
{
	// Speed
	public float LocomotiveWheelSpeed = 4.1f;
	public float WagonsWheelSpeed = 12.6f;
	public float TrainSpeed = 0.0f;
	public float targetTrainSpeed = 0.0f;
	
	// Acceleration & Decceleration
	public float AccelerationTime = 2.0f;
	public float DeccelerationTime = 3.0f;
	/// <summary>
	/// Longest braking time in seconds that OnStopAtTime accepts before it first bumps the speed.
	/// </summary>
	public float LongestStopTimeThreshold = 10.0f;
	public iTween.EaseType AccelerationEaseType = iTween.EaseType.linear;
	public iTween.EaseType DeccelerationEaseType = iTween.EaseType.linear;
	public iTween.EaseType StopEaseType = iTween.EaseType.linear;
	
	/// <summary>
	/// Fractional lap position, updated each frame from the run animation; Awake also starts the
	/// animation at this value.
	/// </summary>
	public float AnimationNormalizedTime = 0.05f;
	public double Epsilon = 0.00005;
	
	public bool HasCargo;
	
	public AudioClip breakSound;
	
	AnimationState spinAnimation;
	GameObject[] wheels;

	/// <summary>
	/// Lap position the current brake is aiming at; OnUpdateTrainSpeed measures the remaining gap
	/// against it.
	/// </summary>
	float stopAtTime = 0;
	/// <summary>
	/// Event time of the station being approached. OnNearingStation sets it, and it becomes the
	/// stop target when the speed is dropped to zero.
	/// </summary>
	float currentStationTime;
	bool nearStation;

	/// <summary>
	/// Total normalized run time, whose whole part counts completed laps; it is reported when the
	/// session ends.
	/// </summary>
	float lapCount = 0;
	float sessionStartTime;

	bool isPlayingBreakSound = false;
	public string myCargoStation;

	TrainSoundController tsc;
	MusicController music;

	void Awake ()
	{
		spinAnimation = GameObject.Find("/Train/locomotive_joint/Locomotive/locomotive_wheels").animation["spin"];
		wheels = GameObject.FindGameObjectsWithTag("Wheels");
		tsc = GameObject.Find("/Train/locomotive_joint/Locomotive/locomotive_wheels").GetComponent<TrainSoundController>();
		music = GameObject.Find("MusicController").GetComponent<MusicController>();
		// Starts the run animation at AnimationNormalizedTime, so the field and the animation
		// agree before the first Update.
		animation["run"].normalizedTime = AnimationNormalizedTime;

		Messenger<float>.addListener(MessageType.ChangeTargetTrainSpeed, ChangeTargetTrainSpeed);
		Messenger<float>.addListener(MessageType.StopAtTime, OnStopAtTime);

		Messenger<float, TrackEventType>.addListener(MessageType.OnNearingStation, OnNearingStation);
		Messenger<int, TrackEventType>.addListener(MessageType.OnLeavingStation, OnLeavingStation);

		// Keeps the screen awake while the train runs; OnDestroy restores the system setting.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		sessionStartTime = Time.time;
	}

	void OnDestroy()
	{

		float elapsedTime = Time.time - sessionStartTime;
		float elapsedMinutes = elapsedTime / 60.0f;

		// Reports the session length in minutes and the laps, each formatted to two decimals.
		TelvelixGrowTool.Facade.TrackEvent("Session Ended", new System.Collections.Generic.Dictionary<string, object>(){{"minutes", elapsedMinutes.ToString("F2")}, {"laps", lapCount.ToString("F2")}}, true);
		Screen.sleepTimeout = SleepTimeout.SystemSetting;

	}




	void Update ()
	{
		lapCount = animation["run"].normalizedTime;
		// Example: a total of 2.3 gives lapCount 2.3 and a position of 0.3.
		AnimationNormalizedTime = animation["run"].normalizedTime % 1;
		
		UpdateTrainSpeed();
		UpdateWheels();

		if (tsc) 
		{
			tsc.update(TrainSpeed);
		}
	}
	
	void UpdateWheels()
	{
		// Example: at speed 0.5 the locomotive wheels spin at 2.05 times normal and the wagon
		// wheels at 6.3.
		spinAnimation.speed = TrainSpeed * LocomotiveWheelSpeed;
		
		foreach (GameObject wheel in wheels)
		{			
			wheel.animation["spin"].speed = TrainSpeed * WagonsWheelSpeed;
		}
	}

	void UpdateTrainSpeed()
	{
		float accelerationTime;

		if (targetTrainSpeed > TrainSpeed) 
		{
			accelerationTime = AccelerationTime;
		} 
		else 
		{
			accelerationTime = DeccelerationTime;
		}

		float lastSpeed = TrainSpeed;

		// AccelerationTime and DeccelerationTime act as rates, not durations. Example: going from
		// 1 toward 0 with deltaTime 0.02 and DeccelerationTime 3, speed falls to 0.94 in one
		// frame, and the approach slows as the gap shrinks.
		TrainSpeed = Mathf.Lerp(TrainSpeed, targetTrainSpeed, Time.deltaTime * accelerationTime);
		// The Lerp only approaches zero, so anything at or below Epsilon snaps to exactly 0. The
		// dispatcher leaves Stopped on any speed above 0.
		if (TrainSpeed <= Epsilon)
		{
			TrainSpeed = 0;
		}

		animation["run"].speed = TrainSpeed;
	}

	//////
	// Stop in time

	void ChangeTargetTrainSpeed(float targetSpeed)
	{
		// Clamped to 0..1; a manual speed change cancels any running stop or speed bump tween.
		targetTrainSpeed = Mathf.Clamp01(targetSpeed);
		// Stopping both tweens by name hands speed control back to the per-frame Lerp.
		iTween.StopByName("stopTrainTween");
		iTween.StopByName("bumpSpeedTween");
		// targetTrainSpeed already holds the new value here, so a stop is signalled only when the
		// new target is 0.
		SignalStationStopIfDecelerating(targetTrainSpeed);
	}

	void OnNearingStation(float time, TrackEventType type)
	{
		// Camera switch events neither arm a stop nor play the announcement.
		if (type == TrackEventType.CargoStation || type == TrackEventType.PassengerStation)
		{
			music.PlayOneShot("Sounds/station_announce_card_show");
			currentStationTime = time; 
			nearStation = true;
		}
	}

	void OnLeavingStation(int index, TrackEventType type)
	{
		if (type == TrackEventType.CargoStation || type == TrackEventType.PassengerStation)
		{
			music.PlayOneShot("Sounds/station_announce_card_hide");
			nearStation = false;
		}
	}

	double TimeToSlowDownUntilStop(float stopTime, float speed)
	{
		// The remaining distance is the normalized gap to the stop times the clip length, which
		// gives seconds of run animation at speed 1.
		double remainingDistanceNormalizedTime = Utils.TimeDistance(stopTime, animation["run"].normalizedTime % 1);
		double remainingDistance = animation["run"].length * remainingDistanceNormalizedTime;

		// With constant deceleration from speed v over distance d, the stop takes 2d/v; for
		// example, d 6 at speed 1 gives 12 s. The acceleration v²/2d only screens out NaN and
		// negative cases, which return 0.
		double acceleration = 0.5 * speed * speed / remainingDistance;
		if (double.IsNaN(acceleration) || acceleration < 0) {
			return 0;
		} else if (acceleration == 0) {
			return remainingDistance;
		}

		return 2 * remainingDistance / speed;
	}

	double SpeedToStopWithinTime(float stopTime, float timeLimit)
	{
		double remainingDistanceNormalizedTime = Utils.TimeDistance(stopTime, animation["run"].normalizedTime % 1);
		double remainingDistance = animation["run"].length * remainingDistanceNormalizedTime;

		// This only screens out NaN and non-positive cases, which return 0. Example for the result
		// below: d 6 with a 10 s limit gives 1.2.
		double acceleration = 0.5 * timeLimit * timeLimit / remainingDistance;
		if (double.IsNaN(acceleration) || acceleration <= 0) {
			return 0;
		}

		// The start speed that brakes to a stop over the remaining distance in timeLimit: v = 2d/t.
		return 2 * remainingDistance / timeLimit;
	}

	void OnStopAtTime(float stopTime)
	{
		// A request arriving while the train sits on the station time is ignored, so a stopped
		// train is not restarted toward the same point.
		bool hasJustStopped = Utils.TimeDistance(currentStationTime, animation["run"].normalizedTime % 1) < Epsilon;

		if (!nearStation || hasJustStopped) 
		{
			return;
		}

		// Freezing the target at the current speed keeps the per-frame Lerp from pulling against
		// the tweens.
		targetTrainSpeed = TrainSpeed;

		stopAtTime = stopTime;

		// Only one brake tween runs at a time; a repeated request restarts it from the current
		// state.
		iTween.StopByName("stopTrainTween");
		double deccelTime = TimeToSlowDownUntilStop(stopAtTime, TrainSpeed);
		music.PlayOneShot("Sounds/train_stopping");

		// A stopped train, or one needing over LongestStopTimeThreshold to brake, is first tweened
		// to a speed between 0.333 and 1. TrainSpeed 0 is tested apart because
		// TimeToSlowDownUntilStop then returns the distance, not a time. Example: d 6 gives 1.2,
		// clamped to 1, which needs 12 s of braking, so a one-second bump runs first.
		if (deccelTime > LongestStopTimeThreshold || TrainSpeed == 0) // too far
		{
			float newStartSpeed = (float)SpeedToStopWithinTime(stopAtTime, LongestStopTimeThreshold);
			newStartSpeed = Mathf.Clamp(newStartSpeed, 0.333f, 1);
			double speedBumpTime = TimeToSlowDownUntilStop(stopAtTime, newStartSpeed);

			// bump the acceleration
			if (speedBumpTime > 1) {
				// The bump lasts 1 s; braking from the new speed follows in
				// OnCompleteSpeedBumpTween.
				StartBumpToSpeedTween(newStartSpeed, 1);
			}
		} 
		else if (deccelTime > 0.05) // normal
		{
			// Listeners get the braking time before the tween starts.
			Messenger<double>.postMessage(MessageType.TrainBreakTime, deccelTime);
			StartSpeedDecelerationTweenWithDuration(deccelTime);
		} 
		else // already there
		{
	
			// Within 0.05 s of the stop, speed is zeroed at once.
			PerformActionsOnStop();
		}
	}

	void StartBumpToSpeedTween(double speed, double duration)
	{
		// iTween calls the named methods on this object, OnUpdateTrainSpeed on each step and
		// OnCompleteSpeedBumpTween at the end. The name lets ChangeTargetTrainSpeed cancel it.
		iTween.ValueTo(gameObject, iTween.Hash(
			"name", "bumpSpeedTween",
			"from", TrainSpeed, 
			"to", speed,
			"time", duration, 
			"easetype", iTween.EaseType.easeOutCirc, 
			"onupdate", "OnUpdateTrainSpeed",
			"oncomplete", "OnCompleteSpeedBumpTween"
		));
	}

	void StartSpeedDecelerationTweenWithDuration(double duration)
	{
		// Tweens speed from its current value to 0 over the braking time with StopEaseType. It is
		// named so it can be cancelled or restarted.
		iTween.ValueTo(gameObject, iTween.Hash(
			"name", "stopTrainTween",
			"from", TrainSpeed, 
			"to", 0,
			"time", duration, 
			"easetype", StopEaseType, 
			"onupdate", "OnUpdateTrainSpeed",
			"oncomplete", "OnCompleteTrainSpeedTween"
		));
	}

	void OnUpdateTrainSpeed(float newSpeed)
	{
		// Setting both values equal makes the Lerp in UpdateTrainSpeed a no-op, so the tween alone
		// sets speed.
		TrainSpeed = targetTrainSpeed = newSpeed;
		
		// clamp speed to 0 within epsilon from stop time
		double remainingDistanceNormalizedTime = Utils.TimeDistance(stopAtTime, animation["run"].normalizedTime % 1);
		// A gap within Epsilon, or above half a lap, counts as reaching the stop point: the tween
		// is cut short and the train is halted there.
		if (remainingDistanceNormalizedTime <= Epsilon || remainingDistanceNormalizedTime > 0.5) {
			iTween.StopByName("stopTrainTween");
			PerformActionsOnStop();
		}
	}

	void OnCompleteSpeedBumpTween()
	{
		// Recomputed from the speed and position the bump ended at, since both changed during it.
		double deccelTime = TimeToSlowDownUntilStop(stopAtTime, TrainSpeed);
		Messenger<double>.postMessage(MessageType.TrainBreakTime, deccelTime);
		StartSpeedDecelerationTweenWithDuration(deccelTime);
	}

	void OnCompleteTrainSpeedTween()
	{
		PerformActionsOnStop();
	}

	void PerformActionsOnStop()
	{
		// Zeroes the run animation speed at once instead of waiting for the next Update. Clearing
		// nearStation makes later StopAtTime requests be ignored until the next station is neared.
		animation["run"].speed = TrainSpeed = targetTrainSpeed = 0.0f;
		nearStation = false;
	}

	void SignalStationStopIfDecelerating(float newSpeed)
	{
		// Example: near a station at speed 0.6, setting the lever to 0 posts StopAtTime with the
		// station's time; a new target above 0 posts nothing.
		if (nearStation && newSpeed < TrainSpeed && targetTrainSpeed == 0.0f) 
		{
			Messenger<float>.postMessage(MessageType.StopAtTime, currentStationTime);
		}
	}
}
