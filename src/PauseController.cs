using UnityEngine;

/*
* Gives the MonoBehaivour base functionality to handle scene pauses
*/
public class PauseController : MonoBehaviour {
	public bool isPaused; /* is the game paused */
	public GameObject pauseGUI; /* the pause GUI group */
	public float showTime = 1f; /* the time it takes to show the pause GUI */
	public float hideTime = 0.8f; /* the time it takes to hide the pause GUI */
	public iTween.EaseType showEaseType = iTween.EaseType.easeOutBounce; /* the easing used to show the pause GUI */
	public iTween.EaseType hideEaseType = iTween.EaseType.easeOutExpo; /* the easing used to hide the pause GUI */
	
	// Use this for initialization
	void Awake () {
		// Starts the menu one unit left of its resting x, the place Resume slides it back to.
		pauseGUI.transform.Translate(-1, 0, 0);
		// listen for pause event
		Messenger.addListener(MessageType.PauseGame, delegate{
			// The same PauseGame message both pauses and resumes.
			if(isPaused){
				Resume();
			}else{
				Pause();
			}
		});
	}
	
	void Pause()
	{
		isPaused = true;
		
		// With timeScale at 0, tweens that keep time must set ignoretimescale, as these do.
		Time.timeScale = 0f;

		// Activated before the slide in so the menu is visible while it moves.
		pauseGUI.SetActiveRecursively(true);
	
		iTween.MoveTo(pauseGUI, iTween.Hash("x", 0, "time", showTime, "easetype", showEaseType, "ignoretimescale",true));
	}
	
	void Resume()
	{		
		isPaused = false;
		
		Time.timeScale = 1f;

		// The menu is deactivated only after sliding out; deactivating at once would hide the
		// slide.
		iTween.MoveTo(pauseGUI, iTween.Hash("x", -1, "time", hideTime, "easetype", hideEaseType, 
			"oncompletetarget", this.gameObject, "oncomplete", "DeactivatePauseGUI", "ignoretimescale", true));
	}
	
	void DeactivatePauseGUI()
	{
		pauseGUI.SetActiveRecursively(false);
	}	
}
