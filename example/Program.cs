/*
 * Drives the game scene from a text script on standard input. Main may set the screen size from
 * two numeric arguments, loads the scene through Start, then passes each non-blank line to Run,
 * which dispatches to Wait, Tap or Show. After every such line, even one that failed, it prints
 * the Status line and then Heard's report. soundsSeen and particlesSeen record how much of the
 * engine's sound and particle lists Heard has already reported, and Start resets them with each
 * new scene.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

//
// Plays the engine's part: loads the scene, runs frames, feeds touches and prints what is heard
// and seen. Reads commands from standard input, one a line:
//   wait SECONDS           runs frames of 1/60 s
//   tap NAME [FX FY]       touches NAME at fractions FX FY of its screen rectangle, lifts next frame
//   show NAME              prints that object's state
//
public static class Program
{
    public const float FrameTime = 1 / 60f;
    /// <summary>
    /// How many entries of Engine.SoundsStarted and Engine.ParticlesPlayed Heard has already
    /// reported.
    /// </summary>
    static int soundsSeen, particlesSeen;

    public static void Main(string[] args)
    {
        // Only exactly two arguments are used, as width then height; any other count skips the
        // call.
        if (args.Length == 2)
            Screen.SetResolution(int.Parse(args[0]), int.Parse(args[1]), true);
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
                continue;
            try
            {
                Console.Write(Run(line));
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                Console.WriteLine("error: " + e.Message);
            }
            Console.WriteLine(Status());
            Console.Write(Heard());
        }
        Engine.EndScene();
    }

    // Loads the scene anew and runs its first frame.
    public static void Start()
    {
        // Ending the current scene first lets Start reload in the middle of a run; the counters
        // start over with the new scene.
        Engine.EndScene();
        soundsSeen = particlesSeen = 0;
        Scene.Load();
        Engine.Frame(FrameTime);
    }

    // Runs one command; returns what it prints.
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Everything after the command, rejoined with single spaces, so an object name may contain
        // spaces: "show Sparks Right" gives rest "Sparks Right".
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "wait":
                Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                return "";
            case "tap":
                float fx, fy;
                // The last two words count as fractions only when both parse and at least one name
                // word comes before them. "tap Seat1 0.2 0.8" touches Seat1 at 0.2, 0.8, while
                // "tap Seat1 0.2" looks for an object named "Seat1 0.2".
                if (words.Length > 3 && float.TryParse(words[words.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out fx)
                    && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out fy))
                    Tap(string.Join(" ", words.Skip(1).Take(words.Length - 3)), fx, fy);
                else
                    Tap(rest, 0.5f, 0.5f);
                return "";
            case "show":
                return Show(rest);
            default:
                throw new ArgumentException("unknown command " + words[0] + " (wait, tap or show)");
        }
    }

    public static void Wait(float seconds)
    {
        // Rounds to a whole number of frames: 0.5 s runs 30 frames, 0.01 s runs one (0.6 rounds to
        // 1), and zero or negative seconds run none.
        for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
            Engine.Frame(FrameTime);
    }

    // Touches the object's GUITexture or collider rectangle and lifts the finger the next frame.
    public static void Tap(string name, float fx, float fy)
    {
        GameObject o = Find(name);
        GUITexture texture = o.GetComponent<GUITexture>();
        Collider collider = o.GetComponent<Collider>();
        if (!texture && !collider)
            throw new ArgumentException(name + " has no GUITexture or collider to touch");
        Rect r = texture ? texture.GetScreenRect() : collider.screenRect;
        // For a rectangle at x 40, y 400, 50 by 50 and fractions 0.5, 0.5, the point is (65, 425).
        Vector2 point = new Vector2(r.x + fx * r.width, r.y + fy * r.height);
        // Finger 0 goes down for one frame and is lifted at the same point the next, with no Moved
        // phase in between, so every tap runs two frames.
        Engine.Touch(new Touch { fingerId = 0, position = point, phase = TouchPhase.Began });
        Engine.Frame(FrameTime);
        Engine.Touch(new Touch { fingerId = 0, position = point, phase = TouchPhase.Ended });
        Engine.Frame(FrameTime);
    }

    // An object by its name or the end of its path, active or not.
    public static GameObject Find(string name)
    {
        // Takes the first match in Engine.Objects, by full path or by a tail after a slash.
        // "Seat1" finds .../PassengerCarageGroup/Seat1, but "Cargo" takes whichever station's
        // Cargo comes first, so a longer tail such as "CargoStation2/CraneGroup/CargoCrane/Cargo"
        // is needed to pick one.
        GameObject o = Engine.Objects.FirstOrDefault(x => path(x) == name || path(x).EndsWith("/" + name));
        if (o == null)
            throw new ArgumentException("no object named " + name);
        return o;
    }

    public static string Show(string name)
    {
        GameObject o = Find(name);
        StringBuilder text = new StringBuilder();
        text.AppendFormat("{0}: active {1}, position {2}, localScale {3}, angles {4}\n", path(o), o.active,
            o.transform.position, o.transform.localScale, o.transform.eulerAngles);
        foreach (Component c in o.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            text.Append("  " + c.GetType().Name + ":");
            if (c is Animation)
                foreach (AnimationState s in (Animation)c)
                    text.AppendFormat(CultureInfo.InvariantCulture, " {0} (normalizedTime {1:0.###}, speed {2:0.###})", s.name, s.normalizedTime, s.speed);
            foreach (MemberInfo m in c.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                // Members declared on Component or UnityEngine.Object themselves are skipped;
                // those of Behaviour, MonoBehaviour and the component's own type are printed.
                if (m.DeclaringType == typeof(Component) || m.DeclaringType == typeof(UnityEngine.Object))
                    continue;
                if (m is FieldInfo f)
                    text.Append(" " + m.Name + " " + format(f.GetValue(c)));
                else if (m is PropertyInfo p && p.GetIndexParameters().Length == 0)
                    text.Append(" " + m.Name + " " + format(p.GetValue(c)));
            }
            text.Append("\n");
        }
        return text.ToString();
    }

    // One line: time, lap, run position, speeds, dispatcher, camera, cargo, time scale, seats.
    public static string Status()
    {
        GameObject train = Find("Train");
        TrainController tc = train.GetComponent<TrainController>();
        TrackEventsDispatcher dispatcher = train.GetComponent<TrackEventsDispatcher>();
        var seats = Find("PassengerCarageGroup").transform.Cast<Transform>().Select(t => t.GetComponent<SeatButton>().getState());
        return string.Format(CultureInfo.InvariantCulture,
            "time {0:F2} lap {1} t {2:F6} speed {3:F3} target {4:F3} state {5} index {6} camera {7} HasCargo {8} timeScale {9} seats {10}",
            Time.time, Math.Floor(train.animation["run"].normalizedTime), tc.AnimationNormalizedTime, tc.TrainSpeed,
            tc.targetTrainSpeed, dispatcher.CurrentState, StationIndex(), CameraController.currentCameraType, tc.HasCargo,
            Time.timeScale, string.Join(",", seats));
    }

    // The index of the track event the dispatcher is at.
    public static int StationIndex()
    {
        TrackEventsDispatcher dispatcher = Find("Train").GetComponent<TrackEventsDispatcher>();
        // Reads the dispatcher's private stationIndex by reflection; if the field is renamed,
        // GetField returns null and the call throws.
        return (int)typeof(TrackEventsDispatcher).GetField("stationIndex", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dispatcher);
    }

    // The sounds started and particle systems played since the last call, each with its count.
    public static string Heard()
    {
        // Skip passes over what was already reported, so only entries added since the last call
        // are counted; the counters then move to the lists' current ends.
        string text = counts("sounds", Engine.SoundsStarted.Skip(soundsSeen)) + counts("particles", Engine.ParticlesPlayed.Skip(particlesSeen));
        soundsSeen = Engine.SoundsStarted.Count;
        particlesSeen = Engine.ParticlesPlayed.Count;
        return text;
    }

    static string counts(string what, System.Collections.Generic.IEnumerable<string> names)
    {
        // Groups keep the order in which each name first appears: horn, poof, horn gives "horn x2,
        // poof x1".
        var groups = names.GroupBy(n => n).Select(g => g.Key + " x" + g.Count()).ToList();
        return groups.Count == 0 ? "" : what + ": " + string.Join(", ", groups) + "\n";
    }

    static string path(GameObject o)
    {
        return o.transform.parent == null ? o.name : path(o.transform.parent.gameObject) + "/" + o.name;
    }

    static string format(object value)
    {
        // A destroyed Unity object converts to false and prints as null even though the reference
        // is set; a live one prints by its name.
        if (value is UnityEngine.Object)
            return (UnityEngine.Object)value ? ((UnityEngine.Object)value).name : "null";
        if (value is float)
            return ((float)value).ToString("0.###", CultureInfo.InvariantCulture);
        if (value is IEnumerable && !(value is string))
            return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(format)) + "]";
        return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
