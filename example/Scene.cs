/*
 * Builds the whole scene in code on each call to Load. It creates the train with its locomotive,
 * chained wagons and passenger car, then the global controllers and GUI buttons, then three cargo
 * and three passenger stations. Last, it sets the order of track events on the dispatcher. The
 * helpers create and parent objects, attach animation clips with their events, and give each
 * collider the next screen slot from the colliders counter. Load resets that counter, so a reload
 * gives every collider the same rectangle again.
 */
using System.Collections.Generic;
using UnityEngine;

//
// Builds the game's scene in code, as the engine would load it: objects, their components, the
// fields an inspector sets, the animation clips and their events, each collider's screen rectangle.
//
public static class Scene
{
    static int colliders;

    public static void Load()
    {
        colliders = 0;
        GameObject train = make("Train", null);
        train.AddComponent<AudioSource>();
        addClip(train, "run", 300, WrapMode.Loop);
        train.AddComponent<TrainController>();
        TrackEventsDispatcher dispatcher = train.AddComponent<TrackEventsDispatcher>();
        train.AddComponent<HornHandleController>();
        make("CargoCarLookAtTarget", train);
        make("PassangerCarLookAtTarget", train);
        GameObject joint = make("locomotive_joint", train);
        GameObject locomotive = make("Locomotive", joint);
        locomotive.AddComponent<ThirdPersonHornBlower>();
        // The locomotive is the first collider and takes x 40. Seat1 to Seat4 then take x 100 to
        // 280, each cargo station's button and touch area the pairs from x 340 to 640, and the
        // passenger spawners x 700, 760 and 820.
        collider(locomotive);
        GameObject wheels = make("locomotive_wheels", locomotive);
        addClip(wheels, "spin", 1, WrapMode.Loop);
        wheels.AddComponent<TrainSoundController>();
        GameObject particles = make("TrainParticleGrp", joint);
        foreach (string name in new[] { "Sparks Right", "Sparks Left", "Stop Smoke Left", "Stop Smoke Right", "Constant Smoke" })
            make(name, particles).AddComponent<ParticleSystem>();
        GameObject sounds = make("TrainSounds", joint);
        make("BreakSound", sounds).AddComponent<AudioSource>().loop = true;
        make("PoofSound", sounds).AddComponent<AudioSource>();
        make("RailSounds", sounds).AddComponent<AudioSource>();
        // Each wagon joint is parented under the previous one, so PassengerCar's path becomes
        // Train/locomotive_joint/cole_wagon_joint/cargo_wagon_joint/passanger_wagon_joint/PassengerCar.
        GameObject wagon = joint;
        foreach (string name in new[] { "cole_wagon_joint", "cargo_wagon_joint", "passanger_wagon_joint" })
        {
            wagon = make(name, wagon);
            GameObject wagonWheels = make("wheels", wagon);
            wagonWheels.tag = "Wheels";
            addClip(wagonWheels, "spin", 1, WrapMode.Loop);
        }
        GameObject seats = make("PassengerCarageGroup", make("PassengerCar", wagon));
        seats.AddComponent<PassengerGui>();
        for (int i = 1; i <= 4; i++)
        {
            GameObject seat = make("Seat" + i, seats);
            // Seat numbers run 1 to 4 in child order, the order PassengerGui walks to find the
            // first vacant seat.
            seat.AddComponent<SeatButton>().seatNumber = i;
            collider(seat);
            make("face", seat);
        }

        make("TouchManager", null).AddComponent<TouchManager>();
        CameraController cameras = make("CameraController", null).AddComponent<CameraController>();
        cameras.FirstPersonCamera = make("FirstPersonCamera", cameras.gameObject).AddComponent<Camera>();
        cameras.ThirdPersonCamera = make("ThirdPersonCamera", cameras.gameObject).AddComponent<Camera>();
        make("MusicController", null).AddComponent<MusicController>().gameObject.AddComponent<AudioSource>();
        make("wind", make("AtmosphereSounds", null)).AddComponent<AudioSource>().loop = true;
        make("Smoke Burst", null).AddComponent<ParticleSystem>();

        GameObject gui = make("GUI", null);
        gui.AddComponent<Scaling>();
        guiTexture(make("CameraButton", gui), "train_button", 0.92f, 0.88f).gameObject.AddComponent<CameraButton>();
        guiTexture(make("PauseButton", gui), "pause-en", 0.08f, 0.88f).gameObject.AddComponent<PauseButton>();
        guiTexture(make("SpeedLever", gui), "speed_lever", 0.92f, 0.3f).gameObject.AddComponent<SpeedLever>();
        GameObject pauseGUI = make("PauseGUI", null);
        // The pause screen starts inactive; PauseController gets it through its pauseGUI field.
        pauseGUI.active = false;
        make("PauseController", null).AddComponent<PauseController>().pauseGUI = pauseGUI;

        Dictionary<string, GameObject> stations = new Dictionary<string, GameObject>();
        for (int i = 1; i <= 3; i++)
        {
            GameObject station = make("CargoStation" + i, null);
            station.AddComponent<CargoStationController>().StationCamera = stationCamera(station);
            // The crane's children carry the names CargoCrane.Awake looks up, and
            // CraneGroup/CargoCrane/Cargo is the path placeCargoAtNextStation activates at another
            // station.
            GameObject crane = make("CargoCrane", make("CraneGroup", station));
            crane.AddComponent<CargoCrane>();
            collider(make("CargoCraneButton", crane)).gameObject.AddComponent<CargoCraneButton>();
            collider(make("CraneTouchArea", crane)).gameObject.AddComponent<CraneTouchArea>();
            GameObject cargo = make("Cargo", crane);
            cargo.AddComponent<CargoControl>();
            cargo.active = false;
            stations[station.name] = station;
        }
        for (int i = 1; i <= 3; i++)
        {
            GameObject station = make("PassengerStation" + i, null);
            station.AddComponent<PassengerStationController>().StationCamera = stationCamera(station);
            // PassengerGui reaches the spawner and its passenger through the paths
            // PassengerSpawner and PassengerSpawner/Passenger under each station.
            GameObject spawner = make("PassengerSpawner", station);
            spawner.AddComponent<PassengerSpawner>();
            collider(spawner);
            GameObject passenger = make("Passenger", spawner);
            addClip(passenger, "board", 3, WrapMode.Once);
            addClip(passenger, "leave", 3, WrapMode.Once);
            passenger.AddComponent<Passenger>();
            passenger.AddComponent<PassengerSoundController>();
            make("pelvis", passenger);
            // The passenger and its pelvis start hidden; PassengerGui shows one at the next
            // passenger station.
            passenger.SetActiveRecursively(false);
            stations[station.name] = station;
        }
        // Nine track events in this order, with null at indices 3 to 5 for events that have no
        // station object. Utils.NextTrackEventObject searches forward from a station's index in
        // this list and wraps round its count, so the entry after PassengerStation3 is
        // CargoStation1 again.
        foreach (string name in new[] { "CargoStation1", "PassengerStation1", "CargoStation2", null, null, null,
            "PassengerStation2", "CargoStation3", "PassengerStation3" })
            dispatcher.TrackEventObjects.Add(name == null ? null : stations[name]);

        make("RotateObject", null).AddComponent<RotateObject>().Yspeed = 30;
        GameObject tree = make("SwayingObject", null);
        tree.AddComponent<SwayingObject>();
        tree.AddComponent<SwayingTreeController>();
        make("Tree", tree).AddComponent<Renderer>();
    }

    static GameObject make(string name, GameObject parent)
    {
        GameObject o = new GameObject(name);
        if (parent != null)
            o.transform.parent = parent.transform;
        return o;
    }

    static Camera stationCamera(GameObject station)
    {
        Camera camera = make("StationCamera", station).AddComponent<Camera>();
        // Station cameras start disabled; CameraController enables one through SetFixedCamera.
        camera.enabled = false;
        return camera;
    }

    // The passenger's board and leave clips step four times and end by closing the door.
    static void addClip(GameObject o, string name, float length, WrapMode wrapMode)
    {
        AnimationClip clip = new AnimationClip { name = name, length = length, wrapMode = wrapMode };
        if (wrapMode == WrapMode.Once)
        {
            // Board steps go from ground to floor and leave steps from floor to ground. Step i
            // fires at 0.5 × (i + 1) seconds, so at 0.5, 1, 1.5 and 2 s whatever the clip's
            // length; the door event then fires at the clip's end.
            string[] steps = name == "board" ? new[] { "GroundLeft", "GroundRight", "FloorLeft", "FloorRight" }
                : new[] { "FloorLeft", "FloorRight", "GroundLeft", "GroundRight" };
            for (int i = 0; i < steps.Length; i++)
                clip.AddEvent(new AnimationEvent { time = 0.5f * (i + 1), functionName = "playStepSound" + steps[i] });
            clip.AddEvent(new AnimationEvent { time = length, functionName = "castDoorCloseEvent" });
        }
        (o.animation ?? o.AddComponent<Animation>()).AddClip(clip, name);
    }

    // Each collider gets its own screen rectangle, in a row across the middle of the screen.
    static Collider collider(GameObject o)
    {
        Collider c = o.AddComponent<Collider>();
        // The post-increment gives the first collider slot 0, so collider n (counting from 0) sits
        // at x 40 + 60n, always at y 400 and 50 by 50.
        c.screenRect = new Rect(40 + 60 * colliders++, 400, 50, 50);
        return c;
    }

    static GUITexture guiTexture(GameObject o, string texture, float x, float y)
    {
        o.transform.position = new Vector3(x, y, 0);
        GUITexture g = o.AddComponent<GUITexture>();
        g.texture = new Texture2D(1, 1) { name = texture };
        // The inset centres an 80 by 80 rectangle on the position; the speed lever's is replaced
        // by a 60 by 300 one, also centred.
        g.pixelInset = new Rect(-40, -40, 80, 80);
        if (texture == "speed_lever")
            g.pixelInset = new Rect(-30, -150, 60, 300);
        return g;
    }
}
