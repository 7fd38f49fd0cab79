using System;
using UnityEngine;
using Xunit;

// Drives the train through the example's scene, as a player would.
static class Drive
{
    public static TrainController Train { get { return Program.Find("Train").GetComponent<TrainController>(); } }
    public static TrainState State { get { return Program.Find("Train").GetComponent<TrackEventsDispatcher>().CurrentState; } }

    public static void Lever(float height) { Program.Tap("SpeedLever", 0.5f, height); }

    // Runs frames until the condition holds; fails after the given seconds.
    public static void Until(Func<bool> condition, float seconds = 400)
    {
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i * Program.FrameTime < seconds, "the train did not get there");
            Engine.Frame(Program.FrameTime);
        }
    }

    // Full speed to the track event at that index, the lever down in its window: stopped there.
    public static void StopAt(int index)
    {
        Lever(0.99f);
        Until(() => State == TrainState.Arriving && Program.StationIndex() == index);
        Lever(0);
        Until(() => State == TrainState.Stopped);
    }

    // Crawls up to that track event and pulls the lever down the given run fraction before it.
    public static void SignalBefore(int index, float distance)
    {
        float time = Program.Find("Train").GetComponent<TrackEventsDispatcher>().TrackEventsTime[index];
        Lever(0.99f);
        Until(() => Program.StationIndex() == index && Train.AnimationNormalizedTime > time - 0.002f);
        Lever(0.02f);
        Until(() => Train.AnimationNormalizedTime > time - distance);
        Lever(0);
    }

    public static void Leave()
    {
        Lever(0.99f);
        Until(() => State == TrainState.Inbetween);
    }

    // One frame with a finger at that point.
    public static void Touch(TouchPhase phase, Vector2 position)
    {
        Engine.Touch(new UnityEngine.Touch { position = position, phase = phase });
        Engine.Frame(Program.FrameTime);
    }

    public static int Heard(string sound) { return Engine.SoundsStarted.FindAll(s => s == sound).Count; }
}
