/*
 * Taps and drags the GUI buttons and posts Messenger messages, then checks the camera type,
 * Camera.main, button textures and colours, sounds, time scale and the pause menu's position. Each
 * test starts its scene with Program.Start. The GUI scaling test first sets a 2048×1536 screen and
 * puts 1024×768 back afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Cameras, the camera button's pulse, the horn, pause and GUI scaling.
public class ControlsTests
{
    [Fact]
    public void CameraButtonSwitchesCamerasButNotWhenReleasedOffItOrHidden()
    {
        Program.Start();
        GUITexture button = Program.Find("CameraButton").guiTexture;
        Program.Tap("CameraButton", 0.5f, 0.5f);
        Assert.Equal(CameraType.FirstPerson, CameraController.currentCameraType);
        Assert.Equal((1, 1), (Drive.Heard("button_down"), Drive.Heard("button_up")));
        Assert.Same(Resources.Load("GUI/train_button"), button.texture);
        Program.Tap("CameraButton", 0.5f, 0.5f);
        Assert.Equal(CameraType.ThirdPerson, CameraController.currentCameraType);

        Rect r = button.GetScreenRect();
        // Pressed one pixel inside the button's rect, slid 100 pixels left of it and released
        // there: the camera does not switch, and the texture stays as the last tap left it.
        Drive.Touch(TouchPhase.Began, new Vector2(r.x + 1, r.y + 1));
        Drive.Touch(TouchPhase.Moved, new Vector2(r.x - 100, r.y));
        Drive.Touch(TouchPhase.Ended, new Vector2(r.x - 100, r.y));
        Assert.Equal(CameraType.ThirdPerson, CameraController.currentCameraType);
        Assert.Same(Resources.Load("GUI/train_button"), button.texture);

        // Once ShowCameraButton false has hidden the button, a tap on it is ignored.
        Messenger<bool>.postMessage(MessageType.ShowCameraButton, false);
        Program.Tap("CameraButton", 0.5f, 0.5f);
        Assert.Equal(CameraType.ThirdPerson, CameraController.currentCameraType);
    }

    [Fact]
    public void CameraControllerGoesBackFromAFixedCameraAndTogglesFirstAndThirdPerson()
    {
        Program.Start();
        Camera third = Program.Find("ThirdPersonCamera").GetComponent<Camera>();
        Camera station = Program.Find("CargoStation1/StationCamera").GetComponent<Camera>();
        // Posting a fixed camera makes it main; posting null with false returns to the
        // third-person camera that was active before.
        Messenger<Camera, bool>.postMessage(MessageType.SetFixedCamera, station, true);
        Assert.Equal(CameraType.Fixed, CameraController.currentCameraType);
        Assert.Same(station, Camera.main);
        Messenger<Camera, bool>.postMessage(MessageType.SetFixedCamera, null, false);
        Assert.Equal(CameraType.ThirdPerson, CameraController.currentCameraType);
        Assert.Same(third, Camera.main);

        // ChangeActiveCamera toggles between the first- and third-person cameras.
        Messenger.postMessage(MessageType.ChangeActiveCamera);
        Assert.Same(Program.Find("FirstPersonCamera").GetComponent<Camera>(), Camera.main);
        Messenger.postMessage(MessageType.ChangeActiveCamera);
        Assert.Equal(CameraType.ThirdPerson, CameraController.currentCameraType);
        Assert.Same(third, Camera.main);
    }

    [Fact]
    public void CameraButtonPulsesNearCameraSwitchPointsUntilTheCameraChangesOrThePointIsPassed()
    {
        Program.Start();
        GUITexture button = Program.Find("CameraButton").guiTexture;
        Drive.Lever(0.99f);
        Drive.Until(() => Program.StationIndex() == 3 && Drive.State == TrainState.Arriving);
        HashSet<float> colours = new HashSet<float>();
        // Samples the red channel each frame until tick2 has sounded three times, allowing 1.2
        // seconds; the pulse shows only 0.5 and 0.75.
        Drive.Until(() => { colours.Add(button.color.r); return Drive.Heard("tick2") == 3; }, 1.2f);
        Assert.Equal(new HashSet<float> { 0.5f, 0.75f }, colours);

        // Switching cameras ends the pulse: no further ticks within a second, and red rests at
        // 0.5.
        Program.Tap("CameraButton", 0.5f, 0.5f);
        Program.Wait(1);
        Assert.Equal(3, Drive.Heard("tick2"));
        Assert.Equal(0.5f, button.color.r);

        // Once station index 6 is reached, the tick count stops growing.
        Drive.Until(() => Program.StationIndex() == 6);
        int ticks = Drive.Heard("tick2");
        Program.Wait(1);
        Assert.Equal(ticks, Drive.Heard("tick2"));
        Assert.Equal(0.5f, button.color.r);
    }

    [Fact]
    public void LocomotiveBlowsTheHornOutsideTheFirstPersonCamera()
    {
        Program.Start();
        Program.Tap("Locomotive", 0.5f, 0.5f);
        Assert.Equal(1, Drive.Heard("horn"));
        Assert.True(Program.Find("Train").audio.isPlaying);
        Program.Wait(1.1f);
        Assert.False(Program.Find("Train").audio.isPlaying);

        // In the first-person camera, a tap on the locomotive gives no horn.
        Program.Tap("CameraButton", 0.5f, 0.5f);
        Program.Tap("Locomotive", 0.5f, 0.5f);
        Assert.Equal(1, Drive.Heard("horn"));
    }

    [Fact]
    public void PauseStopsTimeAndSlidesTheMenuInAndOut()
    {
        Program.Start();
        GameObject menu = Program.Find("PauseGUI");
        Drive.Lever(0.99f);
        Program.Wait(2);
        Program.Tap("PauseButton", 0.5f, 0.5f);
        Assert.Equal(0, Time.timeScale);
        Assert.True(menu.active);
        AnimationState run = Program.Find("Train").animation["run"];
        float t = run.normalizedTime;
        // With time scale 0 the run animation holds still, yet the menu slides in to x 0, so its
        // slide does not wait on scaled time.
        Program.Wait(1.5f);
        Assert.Equal(t, run.normalizedTime);
        Assert.Equal(0, menu.transform.position.x, 3);

        Program.Tap("PauseButton", 0.5f, 0.5f);
        Assert.Equal(1, Time.timeScale);
        Program.Wait(1);
        // Unpaused, the menu slides back to x -1 within a second and is then deactivated.
        Assert.Equal(-1, menu.transform.position.x, 3);
        Assert.False(menu.active);
    }

    [Fact]
    public void GuiIsScaledToTheScreenAndLanguageTexturesAreReplaced()
    {
        Screen.SetResolution(2048, 1536, true);
        try
        {
            Program.Start();
            GUITexture pause = Program.Find("PauseButton").guiTexture;
            Assert.Equal(new Rect(-80, -80, 160, 160), pause.pixelInset);
            Assert.Same(Resources.Load("GUI/pause"), pause.texture);
        }
        finally
        {
            // Tests run one at a time in one process, so the resolution is restored even if an
            // assertion fails.
            Screen.SetResolution(1024, 768, true);
        }
    }
}
