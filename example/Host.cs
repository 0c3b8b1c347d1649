/*
 * Builds the Loader scene's or the investment scene's objects from code whenever SceneManager
 * reports a load, keeps references to the pieces the commands need, and drives frames and touch
 * input. Execute turns one text command into calls: touch commands go through Fingers, which sets
 * each frame's touches with Input.SetTouches and then runs a Player frame, while the other
 * commands call the built components directly. TouchCamera, Markers, MarkersManager, Model, Panel
 * and Icon are set only by BuildInvestment, so commands that use them work only after a non-Loader
 * scene has been built. Every frame advances by the same FrameTime.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using TouchScript.Gestures;
using TouchScript.Gestures.TransformGestures;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does what Unity's player does for the app: builds each scene's objects as its scene file holds them
/// when SceneManager loads it, turns touches into the frames' input and runs the frames.
/// </summary>
public class Host : IDisposable
{
    /// <summary>
    /// One frame is 1/60 s of simulated time, so 60 frames make a second; the wait command turns
    /// seconds into a frame count with it.
    /// </summary>
    public const float FrameTime = 1 / 60f;
    /// <summary>
    /// These serve both as GameObject.layer values and, shifted as 1 &lt;&lt; layer, as masks:
    /// BuildingLayer 8 gives mask 256 and ClickableLayer 9 gives 512.
    /// </summary>
    public const int BuildingLayer = 8, ClickableLayer = 9, CameraLayer = 10;

    public Loader Loader;
    public CanvasGroup MainMenu, DownloadGroup;
    public Image ProgressBar;
    public TouchCamera TouchCamera;
    public InvestmentMarker[] Markers;
    public MarkersManager MarkersManager;
    public Transform Model;
    public TranslateAnimation Panel;
    public RotateAnimation Icon;

    /// <summary>
    /// Build runs on every scene load until Dispose detaches it, so each load builds fresh objects
    /// and replaces the fields that scene's builder sets.
    /// </summary>
    public Host() { SceneManager.sceneLoaded += Build; }

    public void Dispose() { SceneManager.sceneLoaded -= Build; }

    /// <summary>
    /// The returned server keeps listening until it is disposed; its port goes into STANDIN_HOSTS
    /// against the name bundles.example.
    /// </summary>
    public static BundleServer ServeBundles()
    {
        var server = new BundleServer();
        Environment.SetEnvironmentVariable("STANDIN_HOSTS", "bundles.example=127.0.0.1:" + server.Port);
        return server;
    }

    void Build(Scene scene, LoadSceneMode mode)
    {
        // Only a scene named exactly Loader gets the loader objects; any other name builds the
        // investment scene.
        if (scene.name == "Loader")
            BuildLoader();
        else
            BuildInvestment();
    }

    void BuildLoader()
    {
        Loader = Make("Loader", null, Vector3.zero).AddComponent<Loader>();
        Loader.MainMenuGroup = MainMenu = Make("MainMenu", null, Vector3.zero).AddComponent<CanvasGroup>();
        Loader.DownloadGroup = DownloadGroup = Make("DownloadGroup", null, Vector3.zero).AddComponent<CanvasGroup>();
        DownloadGroup.alpha = 0f;
        DownloadGroup.interactable = false;
        GameObject progress = Make("Progress", DownloadGroup.transform, Vector3.zero);
        // Bar is made under Progress before the ProgressController is added there, so the
        // controller's child Image lookup finds this image and ProgressBar shows the fill the
        // controller sets.
        ProgressBar = Make("Bar", progress.transform, Vector3.zero).AddComponent<Image>();
        ProgressBar.fillAmount = 0f;
        Player.SetField(Loader, "progressController", progress.AddComponent<ProgressController>());
    }

    void BuildInvestment()
    {
        GameObject building = Make("Building", null, new Vector3(0, 5, 0), BuildingLayer);
        // The box is centred on (0, 5, 0) and 10 wide, so it spans 0 to 10 in y and -5 to 5 in x
        // and z.
        building.AddComponent<BoxCollider>().size = new Vector3(10, 10, 10);

        GameObject camera = Make("Main Camera", null, new Vector3(0, 8, -25), CameraLayer);
        camera.tag = "MainCamera";
        camera.AddComponent<BoxCollider>();
        var roam = camera.AddComponent<Roam>();
        roam.rayCastLayer = 1 << BuildingLayer;
        // Make sets the world position after parenting, so Center lands at world (0, 5, 0), the
        // building's own position.
        roam.rotationCenterTransform = Make("Center", building.transform, new Vector3(0, 5, 0)).transform;
        // With the linear AnimationCurve shown, 30 gives 4, and anything below 10 or above 50
        // gives 2 or 6.
        roam.yCurve = new AnimationCurve(new Keyframe(10, 2), new Keyframe(50, 6));
        roam.minY = 1;
        // The camera starts about 25.2 from Center (the square root of 3² + 25² = 634), inside
        // this 12 to 40 range.
        roam.minDistanceFromCenter = 12;
        roam.maxDistanceFromCenter = 40;
        camera.AddComponent<Look>().lookPlace = Make("LookPlace", null, new Vector3(0, 2, -9)).transform;
        TouchCamera = camera.AddComponent<TouchCamera>();
        TouchCamera.clickableLayer = 1 << ClickableLayer;
        // -1 sets every bit, so every layer is in the mask.
        TouchCamera.visibleLayers = -1;
        var doubleTap = camera.AddComponent<TapGesture>();
        doubleTap.NumberOfTapsRequired = 2;
        Player.SetField(TouchCamera, "tapGesture", camera.GetComponent<TapGesture>());
        Player.SetField(TouchCamera, "doubleTapGesture", doubleTap);
        Player.SetField(TouchCamera, "transformGesture", camera.GetComponent<ScreenTransformGesture>());
        Player.SetField(TouchCamera, "scaleGesture", camera.AddComponent<ScreenTransformGesture>());
        camera.AddComponent<CameraSwitch>().touchCamera = TouchCamera;

        // MarkersManager must exist before Marker runs, since each marker is parented under its
        // transform.
        MarkersManager = Make("Markers", null, Vector3.zero).AddComponent<MarkersManager>();
        // Marker reads TouchCamera for each billboard, so markers come after TouchCamera is set.
        // They sit at z -6 and 6, just outside the box faces at -5 and 5, and commands number them
        // 1 and 2.
        Markers = new[] { Marker("Marker 1", new Vector3(0, 5, -6)), Marker("Marker 2", new Vector3(0, 5, 6)) };

        // The model stands 10 units in front of the AR camera along z, from -60 to -50.
        GameObject arCamera = Make("ARCamera", null, new Vector3(0, 0, -60));
        arCamera.AddComponent<ARCamera>();
        Model = Make("Model", null, new Vector3(0, 0, -50)).transform;
        Player.SetField(arCamera.AddComponent<PinchToZoom>(), "transformToRotate", Model);

        Panel = new GameObject("Panel", typeof(RectTransform)).AddComponent<TranslateAnimation>();
        Panel.x = 300;
        Icon = new GameObject("Icon", typeof(RectTransform)).AddComponent<RotateAnimation>();
        Icon.toAngle = new Vector3(0, 0, 90);
    }

    InvestmentMarker Marker(string name, Vector3 position)
    {
        GameObject marker = Make(name, MarkersManager.transform, position, ClickableLayer);
        marker.tag = "Marker";
        marker.AddComponent<BoxCollider>();
        var investmentMarker = marker.AddComponent<InvestmentMarker>();
        investmentMarker.rotationCenter = marker.transform;
        // The label and its background also get the marker's position as a world position, so both
        // sit on the marker.
        GameObject label = Make("Label", marker.transform, position);
        label.AddComponent<Canvas>();
        Make("Background", label.transform, position).AddComponent<Image>();
        var billboard = label.AddComponent<Billboard>();
        billboard.m_Camera = TouchCamera.GetComponent<Camera>();
        billboard.Active = true;
        return investmentMarker;
    }

    /// <summary>
    /// Puts the object at the root when parent is null; position is assigned after SetParent and so
    /// is a world position, not a local one.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 position, int layer = 0)
    {
        var gameObject = new GameObject(name);
        gameObject.layer = layer;
        gameObject.transform.SetParent(parent);
        gameObject.transform.position = position;
        return gameObject;
    }

    public void Frame(int count = 1)
    {
        for (int i = 0; i < count; i++)
            Player.Frame(FrameTime);
    }

    public void Level(int level)
    {
        // Frames then run while Player.CoroutineCount is above zero, for at most 3000 frames (50 s
        // of frame time), each followed by a 5 ms real sleep that gives other threads, such as the
        // bundle server's, time to run.
        Loader.LoadLevelUI(level);
        for (int i = 0; Player.CoroutineCount > 0 && i < 3000; i++)
        {
            Frame();
            Thread.Sleep(5);
        }
        // This frame runs even when no coroutine was started and the loop ran none.
        Frame();
    }

    /// <summary>
    /// Ten moves make 12 frames in all: Began, ten Moved and Ended.
    /// </summary>
    public void Drag(Vector2 from, Vector2 to) => Fingers(new[] { from }, new[] { to }, 10);

    /// <summary>
    /// No moves: Began then Ended at the same point, two frames.
    /// </summary>
    public void Tap(Vector2 at) => Fingers(new[] { at }, new[] { at }, 0);

    public void Pinch(float fromDistance, float toDistance)
    {
        // Fingers lie on a horizontal line through the centre; on a 1920 by 1080 screen, pinch 100
        // 200 moves them from (910, 540) and (1010, 540) to (860, 540) and (1060, 540).
        var center = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Vector2 from = new Vector2(fromDistance / 2, 0), to = new Vector2(toDistance / 2, 0);
        Fingers(new[] { center - from, center + from }, new[] { center - to, center + to }, 10);
    }

    /// <summary>
    /// Each entry of from pairs with the same index in to, so both arrays need the same length, and
    /// a finger's id is its index.
    /// </summary>
    void Fingers(Vector2[] from, Vector2[] to, int moves)
    {
        Vector2[] last = from;
        Input.SetTouches(Touches(from, from, TouchPhase.Began));
        Frame();
        for (int move = 1; move <= moves; move++)
        {
            // Step move lies move/moves of the way: dragging (0, 0) to (100, 0) gives (10, 0),
            // (20, 0) and so on, each with deltaPosition (10, 0).
            Vector2[] now = from.Select((start, i) => Vector2.Lerp(start, to[i], (float)move / moves)).ToArray();
            Input.SetTouches(Touches(now, last, TouchPhase.Moved));
            Frame();
            last = now;
        }
        // Ended repeats the last positions, so its deltaPosition is zero.
        Input.SetTouches(Touches(last, last, TouchPhase.Ended));
        Frame();
    }

    static Touch[] Touches(Vector2[] positions, Vector2[] last, TouchPhase phase) =>
        positions.Select((p, i) => new Touch { fingerId = i, position = p, deltaPosition = p - last[i], phase = phase }).ToArray();

    public void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        // Each later word is read as an invariant-culture float; one that does not parse becomes
        // NaN.
        float[] n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToArray();
        // A missing argument indexes past n or words and throws; the catch prints it and Execute
        // returns normally.
        try
        {
            switch (words[0])
            {
                // The number is truncated: level 2.7 passes 2.
                case "level": Level((int)n[0]); break;
                case "drag": Drag(new Vector2(n[0], n[1]), new Vector2(n[2], n[3])); break;
                case "pinch": Pinch(n[0], n[1]); break;
                case "tap": Tap(new Vector2(n[0], n[1])); break;
                case "scroll":
                    Input.SetAxis("Mouse ScrollWheel", n[0]);
                    Frame();
                    break;
                // Seconds become frames at 60 per second, rounded: wait 0.5 runs 30 frames and
                // wait 0.01 runs 1.
                case "wait": Frame((int)Math.Round(n[0] / FrameTime)); break;
                case "mode":
                    // Names match TouchCameraMode ignoring case; Off disables the camera, any
                    // other mode enables it in that mode, and an unknown name throws into the
                    // catch.
                    var mode = Enum.Parse<TouchCameraMode>(words[1], true);
                    TouchCamera.EnableCamera(mode != TouchCameraMode.Off, mode);
                    break;
                case "restart": TouchCamera.CameraRestart(); break;
                case "center":
                    if (words[1] == "back")
                        TouchCamera.RestoreRotationCenter();
                    else
                        TouchCamera.SetRoamRotationCenter(Markers[(int)n[0] - 1].transform);
                    break;
                // Numbers count from 1, so marker 1 passes Markers[0].
                case "marker": MarkersManager.OnMarkerClick(Markers[(int)n[0] - 1]); break;
                case "unmarker": MarkersManager.OnMarkerUnclick(MarkersManager.selectedMarker); break;
                case "play":
                    Panel.Play();
                    Icon.Play();
                    break;
                case "show": Show(); break;
                default: Console.WriteLine("Unknown command: " + words[0]); break;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    void Show()
    {
        // MainMenu and ProgressBar come from the Loader build, so show throws before it has run;
        // the camera, marker and model lines follow only once TouchCamera is set.
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name + ", " + Screen.orientation + ", menu " + (MainMenu.interactable ? "shown" : "hidden")
            + ", progress: " + ProgressBar.fillAmount.ToString("F2"));
        if (TouchCamera == null)
            return;
        Transform camera = TouchCamera.transform;
        Console.WriteLine("camera: " + TouchCamera.mode + " at " + camera.position + ", rotation " + camera.eulerAngles);
        foreach (InvestmentMarker marker in Markers)
        {
            Canvas label = marker.GetComponentInChildren<Canvas>();
            Console.WriteLine(marker.name + ": " + (marker.isSelected ? "selected" : "not selected") + ", label "
                + (label.enabled ? "shown" : "hidden") + ", scale " + label.transform.localScale);
        }
        Console.WriteLine("model: scale " + Model.localScale + ", rotation " + Model.eulerAngles);
        Console.WriteLine("panel at " + ((RectTransform)Panel.transform).anchoredPosition + ", icon at " + Icon.transform.eulerAngles.z.ToString("F2") + " degrees");
    }
}

/// <summary>
/// The investment scene's start: switches the camera on in Roam mode.
/// </summary>
public class CameraSwitch : MonoBehaviour
{
    public TouchCamera touchCamera;

    void Start()
    {
        touchCamera.EnableCamera(true, TouchCameraMode.Roam);
    }
}
