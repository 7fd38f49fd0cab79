/*
 * Checks the shared machinery on its own: Messenger delivery by message and type signature, the
 * order in which TouchManager calls listeners, how it tells taps from drags, and
 * Utils.TimeDistance across the loop's end. The assembly attribute turns off parallel runs for
 * every test class, since they share static state such as Engine, Messenger and TouchManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The rules the jobs rest on: Messenger, TouchManager, Utils.
public class RulesTests
{
    [Fact]
    public void MessengerPostReachesThatMessageAndSignatureOnly()
    {
        int heard = 0, otherSignature = 0, otherMessage = 0;
        Action<int> listener = value => heard += value;
        // Listeners are kept per message and per type signature, so neither the long listener nor
        // the CloseDoor one hears this post.
        Messenger<int>.addListener(MessageType.TrainBreakTime, listener);
        Messenger<long>.addListener(MessageType.TrainBreakTime, value => otherSignature++);
        Messenger<int>.addListener(MessageType.CloseDoor, value => otherMessage++);

        Messenger<int>.postMessage(MessageType.TrainBreakTime, 2);
        Assert.Equal((2, 0, 0), (heard, otherSignature, otherMessage));

        Messenger<int>.removeListener(MessageType.TrainBreakTime, listener);
        Messenger<int>.postMessage(MessageType.TrainBreakTime, 2);
        Assert.Equal(2, heard);

        // No listener, and one never added: no error.
        Messenger<string, int>.postMessage(MessageType.PauseGame, "x", 1);
        Messenger<string, int>.removeListener(MessageType.PauseGame, (s, i) => { });
    }

    /// <summary>
    /// Logs each TouchManager callback as its object's name followed by the callback, and returns
    /// claims; true stops the call from reaching later listeners.
    /// </summary>
    public class Recorder : MonoBehaviour
    {
        public static List<string> heard = new List<string>();
        public bool claims;

        bool log(string callback) { heard.Add(name + " " + callback); return claims; }
        public bool OnFingerDown(int finger, Vector2 pos) { return log("down"); }
        public bool OnFingerMove(int finger, Vector2 pos) { return log("move"); }
        public bool OnFingerUp(int finger, Vector2 pos, float held) { return log("up"); }
        public bool OnTap(Vector2 pos) { return log("tap"); }
        public bool OnDragStart(Vector2 pos) { return log("dragstart"); }
        public bool OnDragMove(Vector2 pos, Vector2 delta) { return log("dragmove"); }
        public bool OnDragEnd(Vector2 pos) { return log("dragend"); }
    }

    /// <summary>
    /// Every recorder is registered under TOUCH_FINGER_UP, yet the tests below show it also gets
    /// down, move, tap and drag calls.
    /// </summary>
    static Recorder listener(string name, bool claims)
    {
        Recorder r = new GameObject(name).AddComponent<Recorder>();
        r.claims = claims;
        TouchManager.AddListener(TouchTypes.TOUCH_FINGER_UP, r);
        return r;
    }

    static void touch(TouchPhase phase, float x) { Drive.Touch(phase, new Vector2(x, 0)); }

    static List<string> touchManagerScene()
    {
        Engine.EndScene();
        new GameObject("TouchManager").AddComponent<TouchManager>();
        // The heard list is static, so it is cleared with each fresh scene.
        Recorder.heard.Clear();
        return Recorder.heard;
    }

    [Fact]
    public void TouchManagerCallsListenersInOrderUntilOneClaims()
    {
        List<string> heard = touchManagerScene();
        Recorder gone = listener("gone", false);
        Recorder first = listener("first", false);
        // first is added twice and gone is destroyed before the frame: first is called once and
        // gone not at all, and last is never reached because claims returns true before it.
        TouchManager.AddListener(TouchTypes.TOUCH_FINGER_UP, first);
        listener("claims", true);
        listener("last", false);
        UnityEngine.Object.Destroy(gone);
        Engine.Frame(0.1f);

        touch(TouchPhase.Began, 0);
        Assert.Equal(new[] { "first down", "claims down" }, heard);
    }

    [Fact]
    public void TouchManagerTellsATapFromADrag()
    {
        List<string> heard = touchManagerScene();
        listener("l", false);
        touch(TouchPhase.Began, 0);
        touch(TouchPhase.Ended, 0);
        Assert.Equal(new[] { "l down", "l up", "l tap" }, heard);

        heard.Clear();
        touch(TouchPhase.Began, 0);
        // A 50-pixel move turns the touch into a drag, so no tap follows the up.
        touch(TouchPhase.Moved, 50);
        touch(TouchPhase.Ended, 50);
        Assert.Equal(new[] { "l down", "l move", "l dragstart", "l dragmove", "l up", "l dragend" }, heard);
    }

    [Fact]
    public void TimeDistanceWrapsRoundTheLoop()
    {
        // Going from 0.97 past the loop's end to 0.01 is 0.03 + 0.01 = 0.04, not 0.96.
        Assert.Equal(0.04f, Utils.TimeDistance(0.01f, 0.97f), 4);
        Assert.Equal(0.2f, Utils.TimeDistance(0.3f, 0.1f), 4);
    }
}
