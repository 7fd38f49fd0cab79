/*
 * Plays a stop at the first passenger station, from lever to departure. It checks that a freshly
 * loaded dispatcher picks the next track event from any start point, and it checks the braking
 * curve of a crawling train. Positions are run fractions of the train's animation, read from
 * AnimationNormalizedTime.
 */
using System;
using UnityEngine;
using Xunit;

// Driving with the speed lever and stopping at stations.
public class DrivingTests
{
    /// <summary>
    /// Run fraction where the train stands at PassengerStation1; a stop must land within 0.00005 of
    /// it.
    /// </summary>
    const float PassengerStation1 = 0.198081f;

    [Fact]
    public void StopsAtAStationWhereTheLeverIsPulledDownAndLeaves()
    {
        Program.Start();
        GUITexture lever = Program.Find("SpeedLever").guiTexture, cameraButton = Program.Find("CameraButton").guiTexture;
        Drive.Lever(0.99f);
        Assert.Equal(0.99f, Drive.Train.targetTrainSpeed, 2);
        Drive.Until(() => Drive.State == TrainState.Arriving);
        Engine.Frame(Program.FrameTime);
        Assert.Equal(1, Program.StationIndex());
        Assert.Equal(1, Drive.Heard("station_announce_card_show"));
        // A tap at height 1.5 falls above the lever and leaves the target speed at 0.99.
        Drive.Lever(1.5f);
        Assert.Equal(0.99f, Drive.Train.targetTrainSpeed, 2);

        // Pulling the lever down while Arriving hides the lever and the camera button and cuts to
        // the station camera; both controls return one frame after Stopped.
        Drive.Lever(0);
        Assert.Equal(1, Drive.Heard("train_stopping"));
        Assert.False(lever.enabled || cameraButton.enabled);
        Assert.Equal(CameraType.Fixed, CameraController.currentCameraType);
        Assert.Same(Program.Find("PassengerStation1/StationCamera").GetComponent<Camera>(), Camera.main);
        Drive.Until(() => Drive.State == TrainState.Stopped);
        Assert.InRange(Drive.Train.AnimationNormalizedTime, PassengerStation1 - 0.00005f, PassengerStation1 + 0.00005f);
        Engine.Frame(Program.FrameTime);
        Assert.True(lever.enabled && cameraButton.enabled);

        Drive.Lever(0.6f);
        Assert.Equal(0.6f, Drive.Train.targetTrainSpeed, 2);
        Drive.Until(() => Drive.State == TrainState.Departing);
        Engine.Frame(Program.FrameTime);
        Assert.Equal(1, Drive.Heard("station_announce_card_hide"));
        Assert.Equal(CameraType.ThirdPerson, CameraController.currentCameraType);
        Drive.Until(() => Drive.State == TrainState.Inbetween);
        Assert.Equal(2, Program.StationIndex());
        // A tap on an object name that is not in the scene throws.
        Assert.Throws<ArgumentException>(() => Program.Run("tap Nowhere"));
    }

    [Fact]
    public void TheDispatcherStartsAtTheNextTrackEventWhereverTheTrainStands()
    {
        foreach ((float start, int index) in new[] { (0.3f, 3), (0.005f, 0) })
        {
            Engine.EndScene();
            Scene.Load();
            // Whatever the start point, the dispatcher waits Inbetween for the next event and
            // plays no announce card sound.
            Drive.Train.AnimationNormalizedTime = start;
            Program.Wait(1);
            Assert.Equal((index, TrainState.Inbetween), (Program.StationIndex(), Drive.State));
            Assert.Equal(0, Drive.Heard("station_announce_card_show") + Drive.Heard("station_announce_card_hide"));
        }
    }

    [Fact]
    public void ACrawlingTrainSpeedsUpThenBrakesToTheStation()
    {
        Program.Start();
        Drive.Lever(0.99f);
        Drive.Until(() => Drive.State == TrainState.Arriving);
        Drive.Lever(0.1f);
        Drive.Until(() => Drive.Train.AnimationNormalizedTime > 0.19f);
        // Seconds of run left at speed 1, taking 300 seconds for a whole run: just past 0.19 that
        // is about (0.198081 − 0.19) × 300 ≈ 2.42.
        float runSecondsLeft = (PassengerStation1 - Drive.Train.AnimationNormalizedTime) * 300;

        Drive.Lever(0);
        float top = 0;
        Drive.Until(() => { top = Math.Max(top, Drive.Train.TrainSpeed); return Drive.State == TrainState.Stopped; }, 60);
        // A speed that climbs and falls linearly over ten seconds covers top × 10 / 2, so in the
        // example the peak must be 2 × 2.42 / 10 ≈ 0.48.
        Assert.Equal(2 * runSecondsLeft / 10, top, 2);
        Assert.InRange(Drive.Train.AnimationNormalizedTime, PassengerStation1 - 0.00005f, PassengerStation1 + 0.00005f);

        // Pulled down a little further off, the bump reaches the station before it ends; the lever is obeyed at once.
        Drive.SignalBefore(2, 0.0006f);
        Drive.Until(() => Drive.State == TrainState.Stopped, 5);
        Drive.Lever(0.5f);
        Program.Wait(1);
        Assert.Equal(0.5f, Drive.Train.targetTrainSpeed, 2);
    }
}
