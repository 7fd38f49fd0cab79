using UnityEngine;
using System.Collections;

/// <summary>
/// Represents a control that when pressed allows
/// the for the user camera to shift from one view to another.
/// </summary>
public class CameraButton : MonoBehaviour {
	/// <summary>
	/// Loaded from "GUI/" + name in Awake, replacing any textures assigned in the inspector.
	/// </summary>
	private const string DeafultTextureName = "train_button";
	private const string PressedTextureName = "train_button_pressed";
	
	public Texture2D OutsideCameraDeafultTexture;
	public Texture2D OutsideCameraPressedTexture;

    bool cameraButtonHasTouch; // Whether our widget is 'pressed' by a finger.
    bool isPulsing; // Whether this button is pulsing.
    bool isPressed; // Whether the button is pressed.
	
    bool highPitchBlinkSound; // Whether this is the pulsating blinking state.

    public bool Show =  true; // Whether to show this button.

    //
    // Initialize.
    //
	public void Awake(){
		OutsideCameraDeafultTexture = Utils.LoadTexture("GUI/" + DeafultTextureName);
		OutsideCameraPressedTexture = Utils.LoadTexture("GUI/" + PressedTextureName);
		
		// listern for touch
		TouchManager.AddListener(TouchTypes.TOUCH_FINGER_UP, this);
		
		// listen for when camera change events occurs
		Messenger<string>.addListener(MessageType.OnActiveCameraChanged, OnActiveCameraChanged);
		Messenger<bool>.addListener(MessageType.ShowCameraButton, OnShow);
        Messenger.addListener(MessageType.PulseButton, this.pulse);
        // Leaving a station always stops the pulse, whatever the arguments.
        Messenger<int, TrackEventType>.addListener(MessageType.OnLeavingStation, delegate(int i, TrackEventType t) { stopPulsing(); });

		// set default texture
		guiTexture.texture = OutsideCameraDeafultTexture;
		
		// Added without checking for an existing AudioSource, unlike NiceButton.
		gameObject.AddComponent<AudioSource>();
        audio.volume = 0.5f;
	}
	
    //
    // Tap.
    //
	public bool OnTap(Vector2 vecPosition){
        // if button clicked
		if(Show && guiTexture.HitTest(vecPosition)){
			return true;
		}
		return false;
	}
	
    //
    // Touch down.
    //
	public bool OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{	
	    if (Show && guiTexture.HitTest(fingerPos))
	    {
			SetPressed(true);
			cameraButtonHasTouch = true;
	        return true;
	    }
	    return false;
	}

    //
    // Touch up.
    //
	public bool OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
	    // Requires the press to have started on this button, so a swipe that ends here does not
	    // switch cameras.
	    if (Show && cameraButtonHasTouch && guiTexture.HitTest(fingerPos))
	    {
			SetPressed(false);
			cameraButtonHasTouch = false;
	        OnButtonPressed();
	        return true;
	    }
		return false;
	}
	
    //
    // Drag down.
    //
	public bool OnDragStart(Vector2 vecPosition){
		if(Show && guiTexture.HitTest(vecPosition)){
			cameraButtonHasTouch = true;
			SetPressed(true);
			return true;
		}
		return false;
	}
	
	
	/* Called by the TouchManager */
	public bool OnDragMove(Vector2 fingerPos, Vector2 delta){
		// Keeps claiming drag movement for the whole drag that began on this button.
		if(cameraButtonHasTouch){
			return true;
		}
        return false;
	}
	
    //
    // Drag up.
    //
	public bool OnDragEnd(Vector2 vecPosition){
		if(cameraButtonHasTouch && guiTexture.HitTest(vecPosition)){
			cameraButtonHasTouch = false;
			SetPressed(false);
			OnButtonPressed();
			return true;
		}
		
		// Drag started here but ended elsewhere: the button is released without switching cameras.
		if(cameraButtonHasTouch){
			SetPressed(false);
			cameraButtonHasTouch = false;
			return true;
		}
		return false;
	}
	
    //
    // Looks like the camera button was pressed.
    //
	void OnButtonPressed(){
		Messenger.postMessage(MessageType.ChangeActiveCamera);
	}
	
	/* recieved when the camera changed event is triggered */
	void OnActiveCameraChanged(string cameraType){
		// 1st map cameras type name
		if(cameraType == CameraType.FirstPerson){
	    	guiTexture.enabled = Show;
			guiTexture.texture = OutsideCameraDeafultTexture;
			SetPressed(false);
		}
		// 3rd map cameras type name
		else if(cameraType == CameraType.ThirdPerson || cameraType == CameraType.Fixed) {
	    	guiTexture.enabled = Show;
			guiTexture.texture = OutsideCameraDeafultTexture;
			SetPressed(false);
		}

        // The first camera change after a pulse ends it, and unused assets are freed a short
        // moment later.
        if (isPulsing)
        {
            stopPulsing();
            StartCoroutine(UnloadUnusedAssetsWithDelay(0.1f));
        }
	}

    //
    // Unload unused resources after some delay.
    //
    IEnumerator UnloadUnusedAssetsWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        Resources.UnloadUnusedAssets();
    }
    
	void OnShow(bool show){
		Show = show;
		guiTexture.enabled = show;
	}
	
    //
    // Shows the animation for the button if touched down.
    //
	void SetPressed(bool pressed){
		// The current texture decides the transition, so repeated presses or releases play their
		// sound only once.
		Texture currentTexture = guiTexture.texture;
		
		if(pressed && currentTexture == OutsideCameraDeafultTexture){
			guiTexture.texture = OutsideCameraPressedTexture;
			audio.PlayOneShot(Resources.Load("Sounds/button_down") as AudioClip);
		}
		
		if(!pressed && currentTexture == OutsideCameraPressedTexture){
			guiTexture.texture = OutsideCameraDeafultTexture;
			audio.PlayOneShot(Resources.Load("Sounds/button_up") as AudioClip);
		}
	}

    //
    // Pulse the button.
    //
    public void pulse()
    {
        // Preset true so the first toggle in playBlinkSound makes the first tick low-pitched.
        highPitchBlinkSound = true;
        startBlinkSound();
    }

    //
    // Animate the pulse.
    //
    void startBlinkSound()
    {
        // An empty value tween used as a timer: 0.22 s delay plus 0.1 s time, so one tick every
        // 0.32 s.
        Hashtable dict = new Hashtable();
        dict.Add("from", 0.0f);
        dict.Add("to", 1.0f);
        dict.Add("delay", 0.22f);
        dict.Add("time", 0.1f);
        // iTween ValueTo needs an onupdate callback, so the empty nt method is given.
        dict.Add("onupdate", "nt");
        dict.Add("onupdatetarget", gameObject);
        dict.Add("name", "pulseSound");
        dict.Add("oncomplete", "playBlinkSound");
        dict.Add("oncompletetarget", gameObject);

        iTween.ValueTo(gameObject, dict);
    }

    //
    // Do nothing callback for iTween value animation.
    //
    void nt()
    {
    }

    //
    // Pulse button and tick sound.
    //
    void playBlinkSound()
    {
        isPulsing = true;

        AudioClip clip = Resources.Load("Sounds/tick2") as AudioClip;

        float pitch = 1.0f;
        // Alternates each tick: pitch 1.0 with brightness 0.75, then pitch 0.8 with brightness
        // 0.5.
        highPitchBlinkSound = !highPitchBlinkSound;
        if(!highPitchBlinkSound)
            pitch = 0.8f;

        audio.pitch = pitch;
        audio.PlayOneShot(clip);

        // Schedules the next tick, so the pulse repeats until stopPulsing stops the tween named
        // pulseSound.
        startBlinkSound();

        /* Illuminate */
        Color curColor = guiTexture.color;

        float intensity = 0.5f;
        if (highPitchBlinkSound)
            intensity = 0.75f;

        curColor.r = intensity;
        curColor.g = intensity;
        curColor.b = intensity;
        guiTexture.color = curColor;
    }

    //
    // Stop pulsing the button.
    //
    public void stopPulsing()
    {
        isPulsing = false;

        iTween.StopByName("pulseSound");
        audio.Stop();
        audio.pitch = 1.0f;

        /* Default illumination */
        Color curColor = guiTexture.color;
        // 0.5 is the same brightness as a low pulse tick, the resting colour.
        curColor.r = 0.5f;
        curColor.g = 0.5f;
        curColor.b = 0.5f;
        guiTexture.color = curColor;
    }
}
