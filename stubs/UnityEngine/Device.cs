// Stand-in for Unity's Input, Screen, Application and Debug. Input.SetTouches and Input.SetAxis are
// the stand-in's own: the host sets the touches and axes of the coming frame with them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] touches = new Touch[0];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static int touchCount => touches.Length;

        public static Touch GetTouch(int index) => touches[index];

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;

        public static void SetTouches(params Touch[] frameTouches) { touches = frameTouches; }

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        internal static void Clear()
        {
            touches = new Touch[0];
            axes.Clear();
        }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here; Unity reports the actual screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.AutoRotation;
    }

    public static class Application
    {
        public static bool isEditor { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogException(Exception exception) => Console.WriteLine(exception.GetType().Name + ": " + exception.Message);

        /// <summary>
        /// Draws nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}
