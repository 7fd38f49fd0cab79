/*
 * Stops at the passenger stations and taps the waiting passenger and the seat buttons. It follows
 * a seat through vacant, willBeOccupied, occupied and willBeVacant while the boarding and leaving
 * animations run. The second test calls Passenger.passengerWasTouched directly, to check it does
 * nothing with no free seat or with a hidden passenger.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Passengers wait at the stations, board into seats and get off.
public class PassengerTests
{
    static SeatButton seat(int number) { return Program.Find("Seat" + number).GetComponent<SeatButton>(); }
    static GameObject passengerAt(int station) { return Program.Find("PassengerStation" + station + "/PassengerSpawner/Passenger"); }

    [Fact]
    public void BoardsAtOneStationAndGetsOffAtTheNext()
    {
        Program.Start();
        Assert.True(passengerAt(1).active);
        Drive.StopAt(1);
        Program.Wait(0.1f);
        Assert.Equal(4, Drive.Heard("btn_appear"));

        Program.Tap("PassengerStation1/PassengerSpawner", 0.5f, 0.5f);
        Assert.Equal(SeatButton.willBeOccupied, seat(1).getState());
        Assert.Equal(1, Drive.Heard("btn_flip"));
        // A walking passenger and a seat in a willBe state ignore taps.
        Program.Tap("PassengerStation1/PassengerSpawner", 0.5f, 0.5f);
        Program.Tap("Seat1", 0.5f, 0.5f);
        Assert.Equal(new[] { SeatButton.willBeOccupied, SeatButton.vacant }, new[] { seat(1).getState(), seat(2).getState() });
        // Within three seconds the passenger has walked in: seat 1 is occupied, the station's
        // passenger is hidden and one step sound has played.
        Program.Wait(3);
        Assert.Equal(SeatButton.occupied, seat(1).getState());
        Assert.False(passengerAt(1).active);
        Assert.Equal(1, Drive.Heard("passenger_step_ground_left"));

        Drive.Leave();
        Assert.True(passengerAt(2).active);
        // At track event 6, a tap on the occupied seat starts the passenger's leave at
        // PassengerStation2.
        Drive.StopAt(6);
        Program.Tap("Seat1", 0.5f, 0.5f);
        Assert.Equal(SeatButton.willBeVacant, seat(1).getState());
        Assert.True(passengerAt(2).animation["leave"].normalizedTime > 0);
        Program.Wait(3);
        Assert.Equal(SeatButton.vacant, seat(1).getState());
        // The passenger who got off stays shown at PassengerStation2 until the train arrives at
        // event 8.
        Assert.True(passengerAt(2).active);

        Drive.Leave();
        Drive.Until(() => Drive.State == TrainState.Arriving && Program.StationIndex() == 8);
        Engine.Frame(Program.FrameTime);
        Assert.False(passengerAt(2).active);

        // Next lap: a stop signalled too close to roll to a halt; the camera button comes back.
        Drive.SignalBefore(1, 0.0004f);
        Assert.False(Program.Find("CameraButton").guiTexture.enabled);
        Drive.Until(() => Drive.State == TrainState.Departing);
        Engine.Frame(Program.FrameTime);
        Assert.True(Program.Find("CameraButton").guiTexture.enabled);
    }

    [Fact]
    public void AFullCarOrAHiddenPassengerIgnoresTheTouch()
    {
        Program.Start();
        // With all four seats taken, touching the first station's passenger starts no animation.
        for (int i = 1; i <= 4; i++)
            seat(i).setState(SeatButton.occupied);
        passengerAt(1).GetComponent<Passenger>().passengerWasTouched();
        Assert.False(passengerAt(1).animation.isPlaying);

        seat(4).setState(SeatButton.vacant);
        // With a seat free, the passenger at PassengerStation2, hidden at the start, still ignores
        // the touch, and the seat stays vacant.
        passengerAt(2).GetComponent<Passenger>().passengerWasTouched();
        Assert.Equal(SeatButton.vacant, seat(4).getState());
        Assert.False(passengerAt(2).animation.isPlaying);
    }
}
