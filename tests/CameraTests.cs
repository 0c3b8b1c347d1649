using TouchScript.Gestures;
using TouchScript.Gestures.TransformGestures;
using UnityEngine;
using Xunit;

public class CameraTests : Investment
{
    Roam Roam => host.TouchCamera.GetComponent<Roam>();
    Look Look => host.TouchCamera.GetComponent<Look>();

    [Fact]
    public void DragOrbitsTheCameraAboutItsCenterWhileFacingIt()
    {
        host.Drag(new Vector2(900, 500), new Vector2(600, 500));
        host.Frame(60);

        Assert.True(Camera.position.x > 5f);
        Assert.Equal(25f, Vector2.Distance(new Vector2(Camera.position.x, Camera.position.z), Vector2.zero), 2);
        AssertFacesCenter();
    }

    [Fact]
    public void PinchAndWheelBringTheCameraNearer()
    {
        host.Pinch(200, 500);
        host.Frame(60);
        float afterPinch = Vector3.Distance(Camera.position, Center);
        host.Execute("scroll 1");
        host.Frame(60);

        Assert.True(afterPinch < 24.9f);
        Assert.True(Vector3.Distance(Camera.position, Center) < afterPinch - 0.2f);
        AssertFacesCenter();
    }

    [Fact]
    public void AColliderOnOneSideStopsTheTurnTowardsThatSide()
    {
        var wall = new GameObject("Wall");
        wall.layer = Host.BuildingLayer;
        wall.transform.position = new Vector3(-3, 8, -25);
        wall.AddComponent<BoxCollider>();
        host.Drag(new Vector2(600, 500), new Vector2(900, 500));
        host.Frame(60);

        Assert.True(Camera.position.x >= 0f);
    }

    [Fact]
    public void TheCameraStaysAtOrAboveMinY()
    {
        Roam.minY = 7f;
        Roam.yCurve = new AnimationCurve(new Keyframe(0, 0));
        for (int i = 0; i < 3; i++)
            host.Drag(new Vector2(960, 300), new Vector2(960, 700));
        host.Frame(60);

        Assert.Equal(7f, Camera.position.y, 3);
    }

    [Fact]
    public void EnableCameraSwitchesTheModeBeforeItTellsTheListeners()
    {
        TouchCameraMode modeSeen = TouchCameraMode.Off;
        TouchCamera.TouchCameraEvent listener = (camera, mode, isOn) => modeSeen = Look.enabled ? camera.mode : TouchCameraMode.Off;
        TouchCamera.OnCameraSwitch += listener;
        host.TouchCamera.EnableCamera(true, TouchCameraMode.Look);
        TouchCamera.OnCameraSwitch -= listener;

        Assert.Equal(TouchCameraMode.Look, modeSeen);
        Assert.False(Roam.enabled);
        host.TouchCamera.SwitchMode(TouchCameraMode.Roam);
        Assert.True(Roam.enabled);
        Assert.False(Look.enabled);
    }

    [Fact]
    public void InputIsIgnoredWhileTheCameraIsOff()
    {
        host.Execute("mode off");
        host.Drag(new Vector2(900, 500), new Vector2(600, 500));
        host.Frame(60);

        Assert.Equal(new Vector3(0, 8, -25), Camera.position);
        Assert.False(host.TouchCamera.isON);
    }

    [Fact]
    public void CameraRestartBringsTheCameraBackInRoamModeOnly()
    {
        host.Drag(new Vector2(900, 500), new Vector2(600, 500));
        host.Execute("mode look");
        host.TouchCamera.CameraRestart();
        host.Frame(90);
        Assert.False(Roam.enabled);

        host.Execute("mode roam");
        host.TouchCamera.CameraRestart();
        host.Frame(90);
        Assert.True(Vector3.Distance(new Vector3(0, 8, -25), Camera.position) < 0.1f);
    }

    [Fact]
    public void TheCameraTurnsToARotationCenterThatIsSetRestoredOrReset()
    {
        host.Drag(new Vector2(900, 500), new Vector2(600, 500));
        Transform start = host.TouchCamera.GetRotationCenter(), marker = host.Markers[0].transform;
        host.TouchCamera.SetRoamRotationCenter(marker);
        Assert.Same(marker, host.TouchCamera.GetRotationCenter());
        Assert.True(Vector3.Distance(Camera.forward, (marker.position - Camera.position).normalized) < 0.01f);
        host.TouchCamera.RestoreRotationCenter();
        Assert.Same(start, host.TouchCamera.GetRotationCenter());
        AssertFacesCenter();

        host.TouchCamera.SetRoamRotationCenter(marker);
        host.TouchCamera.ResetRoamRotationCenter();
        AssertFacesCenter();
    }

    [Fact]
    public void ACameraWithoutLookRoams()
    {
        var camera = new GameObject("Roam only");
        camera.transform.position = new Vector3(0, 8, -25);
        var roam = camera.AddComponent<Roam>();
        roam.rotationCenterTransform = host.TouchCamera.GetRotationCenter();
        roam.yCurve = Roam.yCurve;
        var touchCamera = camera.AddComponent<TouchCamera>();
        foreach (string gesture in new[] { "tapGesture", "doubleTapGesture" })
            Player.SetField(touchCamera, gesture, camera.GetComponent<TapGesture>());
        foreach (string gesture in new[] { "transformGesture", "scaleGesture" })
            Player.SetField(touchCamera, gesture, camera.GetComponent<ScreenTransformGesture>());
        string output = Capture(() =>
        {
            host.Frame();
            touchCamera.EnableCamera(true, TouchCameraMode.Roam);
            host.Drag(new Vector2(900, 500), new Vector2(600, 500));
            host.Tap(new Vector2(960, 1000));
        });

        Assert.DoesNotContain("Exception", output);
        Assert.True(camera.transform.position.x > 1f);
    }

    [Fact]
    public void ATapOnAMarkerClicksIt()
    {
        host.Tap(new Vector2(960, 505));
        Assert.True(host.Markers[0].isSelected);
        host.Tap(new Vector2(960, 505));
        Assert.False(host.Markers[0].isSelected);
        host.Tap(new Vector2(960, 1000));
        Assert.False(host.Markers[0].isSelected || host.Markers[1].isSelected);
    }

    [Fact]
    public void LookTurnsTheCameraWhereLookPlaceStands()
    {
        host.Execute("mode look");
        host.Drag(new Vector2(900, 500), new Vector2(600, 500));

        Assert.Equal(new Vector3(0, 2, -9), Camera.position);
        Assert.True(Camera.forward.x < -0.5f);
    }
}
