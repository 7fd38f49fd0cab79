/*
 * Gives the passenger's pelvis child its own AudioSource and plays step clips through it. Which
 * method is called picks ground or floor and left or right. It also relays a door-close request as
 * a CloseDoor message.
 */
using UnityEngine;

public class PassengerSoundController : MonoBehaviour {

    AudioSource pas;
    
    // Use this for initialization
    void Awake () {
        // Throws if there is no child named pelvis. The sound sits at that bone, at full volume
        // within 7 units, with rolloff ending at 9 and Doppler off.
        var pelvis = transform.Find("pelvis").gameObject;
        pelvis.AddComponent<AudioSource>();

        pas = pelvis.GetComponent<AudioSource>(); 
        pas.minDistance = 7;
        pas.maxDistance = 9;
        pas.dopplerLevel = 0.0f;
        pas.volume = 1.0f;
            
    }

    public void playStepSoundGroundLeft()
    {
        // Each call loads the clip by its resource path again.
        pas.PlayOneShot(Resources.Load("Sounds/passenger_step_ground_left") as AudioClip);        
    }

    public void playStepSoundGroundRight()
    {
        pas.PlayOneShot(Resources.Load("Sounds/passenger_step_ground_right") as AudioClip);        
    }

    public void playStepSoundFloorLeft()
    {
        pas.PlayOneShot(Resources.Load("Sounds/passenger_step_floor_left") as AudioClip);        
    }

    public void playStepSoundFloorRight()
    {
        pas.PlayOneShot(Resources.Load("Sounds/passenger_step_floor_right") as AudioClip);        
    }

    public void castDoorCloseEvent()
    {
        Messenger.postMessage(MessageType.CloseDoor);
    }
}
