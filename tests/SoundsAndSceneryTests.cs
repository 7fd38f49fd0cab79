/*
 * Checks the effects driven by the train's speed and the camera, scenery that moves only while it
 * is rendered, and the line written to the console when the scene ends.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Train sounds and particles, the scenery and the session report.
public class SoundsAndSceneryTests
{
    static ParticleSystem particles(string name) { return Program.Find(name).GetComponent<ParticleSystem>(); }

    [Fact]
    public void TrainSoundsAndParticlesFollowTheSpeed()
    {
        Program.Start();
        AudioSource wind = Program.Find("wind").audio, brake = Program.Find("BreakSound").audio;
        Drive.Lever(0.99f);
        Program.Wait(5);
        int poofs = Drive.Heard("train_poof");
        // One train_poof and one Smoke Burst play for each whole turn of the wheel spin animation.
        Assert.Equal(Math.Floor(Program.Find("locomotive_wheels").animation["spin"].normalizedTime), poofs);
        Assert.Equal(poofs, Engine.ParticlesPlayed.Count(p => p == "Smoke Burst"));
        float speed = Drive.Train.TrainSpeed;
        // Wind volume and smoke speed scale with speed: at 0.5 they would be 0.175 and 2 + 9 = 11.
        Assert.Equal(0.35f * speed, wind.volume, 3);
        Assert.Equal(2 + 18 * speed, particles("Constant Smoke").startSpeed, 2);
        Program.Tap("CameraButton", 0.5f, 0.5f);
        Engine.Frame(Program.FrameTime);
        // In the first-person camera the wind is a quarter as loud.
        Assert.Equal(0.35f * Drive.Train.TrainSpeed / 4, wind.volume, 3);

        Drive.Lever(0.3f);
        Program.Wait(0.2f);
        // Lowering the lever to 0.3 brakes with sound and sparks, and both are off again three
        // seconds later.
        Assert.True(brake.isPlaying && particles("Sparks Left").isPlaying && particles("Sparks Right").isPlaying);
        Assert.Equal("train_breaking", brake.clip.name);
        Program.Wait(3);
        Assert.False(brake.isPlaying || particles("Sparks Left").isPlaying || particles("Sparks Right").isPlaying);
        Drive.Lever(0);
        Drive.Until(() => Drive.Train.TrainSpeed == 0, 30);
        Engine.Frame(Program.FrameTime);
        Assert.False(brake.isPlaying || particles("Sparks Left").isPlaying || particles("Sparks Right").isPlaying);
        Assert.Equal(2, Drive.Heard("train_stopped"));
        Assert.Equal(2, Engine.ParticlesPlayed.Count(p => p == "Stop Smoke Left"));
        // At standstill the wind stays at 0.04, rather than 0.35 × 0 / 4 = 0.
        Assert.Equal(0.04f, wind.volume);
    }

    [Fact]
    public void SceneryTurnsAndSwaysOnlyWhileSeen()
    {
        Program.Start();
        Transform turning = Program.Find("RotateObject").transform, swaying = Program.Find("SwayingObject").transform;
        float y = turning.eulerAngles.y;
        Program.Wait(1);
        // RotateObject turns 30 degrees about y each second.
        Assert.Equal(y + 30, turning.eulerAngles.y, 1);
        float x = swaying.eulerAngles.x;
        Program.Wait(0.5f);
        Assert.NotEqual(x, swaying.eulerAngles.x);

        // With the tree's renderer off, the swaying object stops.
        Program.Find("SwayingObject/Tree").renderer.enabled = false;
        x = swaying.eulerAngles.x;
        Program.Wait(1);
        Assert.Equal(x, swaying.eulerAngles.x);
    }

    [Fact]
    public void EndingTheSceneReportsTheSession()
    {
        Program.Start();
        Drive.Lever(0.99f);
        Program.Wait(30);
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            Engine.EndScene();
        }
        finally
        {
            Console.SetOut(console);
        }
        // Thirty seconds of play report as 0.50 minutes, with laps in the 0.1 range.
        Assert.Matches(@"^Session Ended: minutes=0\.50, laps=0\.1\d\s*$", output.ToString());
    }
}
