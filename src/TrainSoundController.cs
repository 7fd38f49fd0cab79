/*
 * Maps train speed to sound and particle effects. TrainController passes its speed each frame to
 * update, which handles stop smoke, the constant engine smoke and wind volume. This object's own
 * Update detects braking from the speed drop between frames and drives the brake sound and sparks.
 * doPoof runs from an event added at the start of the spin clip, so its puff, rail sound and smoke
 * burst come once per wheel cycle and quicken as the wheels speed up.
 */
using UnityEngine;

public class TrainSoundController : MonoBehaviour {
	
	AudioClip railSound1;
	AudioClip railSound2;
	AudioClip railSound3;
	AudioClip railSound4;
	AudioClip poofSound;
	
	AudioClip breakSound;

	
	AudioSource railSS;
	AudioSource breakSS;
	AudioSource poofSS;
	AudioSource windSS;

	ParticleSystem stopSmokeLeft;
	ParticleSystem stopSmokeRight;
	ParticleSystem smokeBurst;

	ParticleSystem sparksRight;
	ParticleSystem sparksLeft;
	ParticleSystem constantSmoke;

	/// <summary>
	/// Set once the stop smoke has played and cleared when speed rises above 0.09, so the puff
	/// plays once per stop.
	/// </summary>
	bool havePlayedStopSmoke = false;

	/// <summary>
	/// Speed from the previous frame, which Update compares against to detect braking.
	/// </summary>
	float updatedLastTrainSpeed;

	TrainController trainCtrl;
	
	bool isInside = false;

	float breakSoundStartTime;
	
	void Awake ()
	{
		sparksRight = GameObject.Find("Train/locomotive_joint/TrainParticleGrp/Sparks Right").GetComponent<ParticleSystem>();
		sparksLeft = GameObject.Find("Train/locomotive_joint/TrainParticleGrp/Sparks Left").GetComponent<ParticleSystem>();
		stopSmokeLeft = GameObject.Find("Train/locomotive_joint/TrainParticleGrp/Stop Smoke Left").GetComponent<ParticleSystem>();
		stopSmokeRight = GameObject.Find("Train/locomotive_joint/TrainParticleGrp/Stop Smoke Right").GetComponent<ParticleSystem>();
		constantSmoke = GameObject.Find("Train/locomotive_joint/TrainParticleGrp/Constant Smoke").GetComponent<ParticleSystem>();
        smokeBurst = GameObject.Find("Smoke Burst").GetComponent<ParticleSystem>();
        windSS = GameObject.Find("AtmosphereSounds/wind").audio;
		trainCtrl = GameObject.Find("Train").GetComponent<TrainController>();
		breakSoundStartTime = Time.time;

		// only on ipad1
		if (AudioSettings.outputSampleRate == 22050)
		{
			// Marking the smoke as played skips the puff while the train starts at rest; it plays
			// again once speed has gone above 0.09.
			havePlayedStopSmoke = true;
		}
	}

	public void update(float trainSpeed)
	{
		trainStopped(trainSpeed);
		updateConstantSmoke(trainSpeed);
		updateWindVolume(trainSpeed);
	}
	
	void updateWindVolume(float trainSpeed)
	{       	

       	if(trainSpeed > 1)
       	{
           	trainSpeed = 1;
       	}
        
       	// Example: full speed gives 0.35, or 0.0875 in first person; speed 0.1 in first person
       	// gives 0.00875, which is raised to the 0.04 floor.
       	float localVol = trainSpeed * 0.35f; // 0.35

		// add less wind if inside
		if(CameraController.currentCameraType == CameraType.FirstPerson)
		{
			localVol *= 0.25f;
		}
               
		if(localVol < 0.04f)
       	{
           	localVol = 0.04f;	
       	}
                
       	windSS.volume = localVol;
	}
	
	void updateConstantSmoke(float trainSpeed)
	{
		if (trainSpeed > 1)
		{
			trainSpeed = 1;
		}

		// Each setting runs linearly from its stopped value to its full-speed value; at speed 0.5,
		// start speed is 11, lifetime 0.875, gravity 1.75 and emission 9.
		constantSmoke.startSpeed = getValue(trainSpeed, 2, 20);
		constantSmoke.startLifetime = getValue(trainSpeed, 1.5f, 0.25f);
		constantSmoke.gravityModifier = getValue(trainSpeed, 0, 3.5f);
		constantSmoke.emissionRate = getValue(trainSpeed, 3, 15);
	}

	float getValue(float p, float min, float max)
	{
		// Linear interpolation without clamping; both callers cap p at 1 first.
		return min + (max-min) * p;	
	}

	void Start ()
	{
		breakSound = Resources.Load("Sounds/train_breaking") as AudioClip;
		
		breakSS = GameObject.Find("Train/locomotive_joint/TrainSounds/BreakSound").audio;
		breakSS.volume = 1.0f;
		// The brake clip is assigned to the source, so Play and isPlaying in updateBreakSound
		// refer to it.
		breakSS.clip = breakSound;
		
		poofSS = GameObject.Find("Train/locomotive_joint/TrainSounds/PoofSound").audio;
		poofSS.volume = 0.5f;
		
		railSS = GameObject.Find("Train/locomotive_joint/TrainSounds/RailSounds").audio;
		railSS.volume = 0.7f;
		
		poofSound = Resources.Load("Sounds/train_poof") as AudioClip;
		
		railSound1 = Resources.Load("Sounds/train_rail_1") as AudioClip;
		railSound2 = Resources.Load("Sounds/train_rail_2") as AudioClip;
		railSound3 = Resources.Load("Sounds/train_rail_3") as AudioClip;
		railSound4 = Resources.Load("Sounds/train_rail_4") as AudioClip;
		
		// An event at time 0 of the spin clip calls doPoof once per loop. DontRequireReceiver
		// avoids an error on objects without that method.
		AnimationEvent poofEvent = new AnimationEvent();
		poofEvent.time = 0;
		poofEvent.functionName = "doPoof";
		poofEvent.messageOptions = SendMessageOptions.DontRequireReceiver;
		gameObject.animation["spin"].clip.AddEvent(poofEvent);
		
	}
	
	public void doPoof()
	{
		float stoppedPitch = 0.87f;		
		float fullSpeedPitch = 1.06f;
		
		float diff = fullSpeedPitch - stoppedPitch;				
		// Pitch runs from 0.87 at rest to 1.06 at speed 1; for example, speed 0.5 gives 0.965, or
		// 0.8685 in first person.
		float newPitch = stoppedPitch + diff * trainCtrl.TrainSpeed;
		
		// poof

		float poofVol = 0.4f + trainCtrl.TrainSpeed * 0.2f;
		
		// Puff volume is 0.4 plus 0.2 per unit of speed. First person lowers pitch by 10% and
		// scales volume to 55%, so speed 1 inside gives 0.33.
		if(CameraController.currentCameraType == CameraType.FirstPerson)
		{
			newPitch *= 0.9f;
			poofVol *= 0.55f;	
		}
		
		poofSS.volume = poofVol;		
		poofSS.pitch = newPitch;
		
		poofSS.PlayOneShot(poofSound);
		
		// rail
		
		if(railSS.isPlaying == false)
		{
			// A rail clip starts only when none is playing, with a one-in-eight chance per puff.
			if(Random.Range(0f,8f) < 1)
			{
				railSS.pitch = newPitch;
				
				// Random.Range with int arguments excludes the upper bound, so rnd runs from 1 to
				// 4 and every case is reachable.
				int rnd = Random.Range(0,4)+1;
				
				switch(rnd)
				{
				case 1:
					railSS.clip = railSound1;
					break;
				case 2:
					railSS.clip = railSound2;
					break;
				case 3:
					railSS.clip = railSound3;
					break;
				case 4:
					railSS.clip = railSound4;
					break;
				}
				
				railSS.Play();
				
			}
		}

		// Every puff plays the smoke burst, whatever the rail outcome.
		smokeBurst.Play();
		               
	}

	void Update()
	{
		float currentSpeed = trainCtrl.TrainSpeed;

		// Brakes only when speed drops by more than 0.5% per frame, else the brake sound and sparks
		// stop; the fraction is capped at 5% but only compared to the minimum.
		if( currentSpeed < updatedLastTrainSpeed && currentSpeed > 0)
		{
			// Example: a drop from 0.5 to 0.49 gives a fraction of about 0.0204, above 0.005, so
			// braking plays at 0.49 times 0.3, or 0.147.
			float short_fraction = (updatedLastTrainSpeed / currentSpeed)-1;
			
			float maxThreshold = 0.05f;
			float minThreshold = 0.005f;

			if (short_fraction > maxThreshold)
			{
				short_fraction = maxThreshold;
			}
		
			if( short_fraction > minThreshold )
			{
				updateBreakSound( trainCtrl.TrainSpeed*0.3f );
			}
			else
			{
				updateBreakSound(0);
			}
		}
		else
		{
			updateBreakSound(0);
		}

		// Stored after the check so the next frame compares against this one.
		updatedLastTrainSpeed = currentSpeed;

	}

	public void updateBreakSound(float amount)
	{
		float fadeTime = 0.2f;
		float breakDiff = Time.time - breakSoundStartTime;
		// Forcing breakDiff to fadeTime when amount is zero lets the stop branch below pass its
		// time check at once.
		if(amount == 0)
		{
			breakDiff = fadeTime;
		}

		// Example: 0.147 becomes about 0.066. Results are capped at 0.6, and values under 0.00001
		// count as silence.
		amount *= 0.45f;
		if(amount > 0.6f)
		{
			amount = 0.6f;
		}
		
		if(amount < 0.00001f)
		{
			amount = 0;
		}

		breakSS.volume = amount;
		
		// Starting playback also starts both spark systems and records the start time.
		if(amount > 0 && breakSS.isPlaying == false)
		{
			breakSS.Play();
			sparksLeft.Play();
			sparksRight.Play();

			breakSoundStartTime = Time.time;
		}
		else if(amount == 0 && breakSS.isPlaying && breakDiff >= fadeTime)
		{
			breakSS.Stop();
			sparksLeft.Stop();
			sparksRight.Stop();	
		}
		else if (amount > 0)
		{
			// While braking continues, the start time keeps moving forward.
			breakSoundStartTime = Time.time;
		}
	}

	public void trainStopped(float trainSpeed)
	{
		// A speed of exactly 0.09 neither plays the smoke nor rearms it.
		if (trainSpeed < 0.09 && !havePlayedStopSmoke)
		{
			havePlayedStopSmoke = true;
			stopSmokeLeft.Play();
			stopSmokeRight.Play();
            // The stop sound plays as a one-shot on the rail source, so it can overlap a rail clip
            // that is already playing.
            AudioClip stopSound = Resources.Load("Sounds/train_stopped") as AudioClip;
            railSS.PlayOneShot(stopSound);
		}
		else if(trainSpeed > 0.09)
		{
			havePlayedStopSmoke = false;
		}
	}
}
