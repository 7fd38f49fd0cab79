/*
 * Drives the train to cargo stops and taps the crane's button or touch area, then checks which
 * station shows cargo and whether the train carries it. It also checks the crane button growing
 * and shrinking with its sounds, and that the crane does nothing while the train is moving or
 * already loaded.
 */
using UnityEngine;
using Xunit;

// The crane loads and unloads cargo at the cargo stations.
public class CargoTests
{
    const string Crane = "CraneGroup/CargoCrane";

    static GameObject cargoAt(int station) { return Program.Find("CargoStation" + station + "/" + Crane + "/Cargo"); }

    [Fact]
    public void LoadsAtOneStationUnloadsAtTheNextAndPlacesTheNextCargo()
    {
        Program.Start();
        Assert.Equal(new[] { false, true, false }, new[] { cargoAt(1).active, cargoAt(2).active, cargoAt(3).active });
        Drive.StopAt(2);
        Engine.Frame(Program.FrameTime);
        // The button's face is at scale 0 one frame after the stop and grows to 1 within 1.1
        // seconds, with one btn_appear.
        Transform face = Program.Find("CargoStation2/" + Crane + "/CargoCraneButton/CargoCraneButtonNew").transform;
        Assert.Equal(0, face.localScale.x);
        Program.Wait(1.1f);
        Assert.Equal(1, face.localScale.x, 3);
        Assert.Equal(1, Drive.Heard("btn_appear"));

        Program.Tap("CargoStation2/" + Crane + "/CargoCraneButton", 0.5f, 0.5f);
        Assert.True(Drive.Train.HasCargo);
        Assert.False(cargoAt(2).active);
        Program.Wait(1.1f);
        Assert.Equal(0, face.localScale.x, 3);
        Assert.Equal(1, Drive.Heard("btn_disappear"));

        Drive.Leave();
        // Track event 7 is the stop served by the CargoStation3 crane, which the tap that follows
        // relies on.
        Drive.StopAt(7);
        Program.Tap("CargoStation3/" + Crane + "/CraneTouchArea", 0.5f, 0.5f);
        Assert.False(Drive.Train.HasCargo);
        Assert.True(cargoAt(3).active);
        Drive.Leave();
        // After unloading and leaving, the next cargo waits at CargoStation1.
        Assert.Equal(new[] { true, false, false }, new[] { cargoAt(1).active, cargoAt(2).active, cargoAt(3).active });

        // Next lap: a stop signalled too close to roll to a halt; the camera button comes back.
        Drive.SignalBefore(2, 0.0004f);
        Assert.False(Program.Find("CameraButton").guiTexture.enabled);
        Drive.Until(() => Drive.State == TrainState.Departing);
        Engine.Frame(Program.FrameTime);
        Assert.True(Program.Find("CameraButton").guiTexture.enabled);
    }

    [Fact]
    public void NoCraneWhereThereIsNothingToDoOrTheTrainHasNotStopped()
    {
        Program.Start();
        Program.Tap("CargoStation2/" + Crane + "/CargoCraneButton", 0.5f, 0.5f);
        Program.Tap("CargoStation2/" + Crane + "/CraneTouchArea", 0.5f, 0.5f);
        Assert.False(Drive.Train.HasCargo);
        Assert.True(cargoAt(2).active);

        Drive.Train.HasCargo = true;
        Drive.StopAt(2);
        Program.Wait(1.1f);
        // With the train already loaded, the crane button at CargoStation2 gets no children, and a
        // touch on the crane area loads nothing.
        Assert.Equal(0, Program.Find("CargoStation2/" + Crane + "/CargoCraneButton").transform.GetChildCount());
        Program.Tap("CargoStation2/" + Crane + "/CraneTouchArea", 0.5f, 0.5f);
        Assert.True(Drive.Train.HasCargo);
        Assert.True(cargoAt(2).active);
    }
}
