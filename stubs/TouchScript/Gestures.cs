// Replacement for the TouchScript gesture library, written from its callers: each gesture reads the
// stand-in's Input touches in its own Update, unless the TouchLayer on its object is disabled.
using System;
using System.Linq;
using TouchScript.Layers;
using UnityEngine;

namespace TouchScript.Layers
{
    public class TouchLayer : MonoBehaviour { }
}

namespace TouchScript.Gestures
{
    public abstract class Gesture : MonoBehaviour
    {
        /// <summary>
        /// This stub's GestureState has four values, while TouchScript's own also has states such
        /// as Possible, Cancelled and Failed.
        /// </summary>
        public enum GestureState { Idle, Began, Changed, Ended }

        public GestureState State { get; protected set; }
        public Vector2 ScreenPosition { get; protected set; }
        public int NumPointers { get; protected set; }

        protected Touch[] ReadTouches()
        {
            TouchLayer layer = GetComponent<TouchLayer>();
            if (layer != null && !layer.enabled)
                return new Touch[0];
            return Enumerable.Range(0, Input.touchCount).Select(Input.GetTouch).ToArray();
        }
    }

    public class TapGesture : Gesture
    {
        const float distanceLimit = 10f, timeBetweenTaps = 0.4f;

        public event EventHandler<EventArgs> Tapped;
        public int NumberOfTapsRequired = 1;

        Vector2 startPosition;
        bool isTracking;
        int taps;
        float lastTapTime;

        void Update()
        {
            State = GestureState.Idle;
            Touch[] touches = ReadTouches();
            if (touches.Length != 1)
            {
                isTracking = false;
                return;
            }
            Touch touch = touches[0];
            if (touch.phase == TouchPhase.Began)
            {
                isTracking = true;
                startPosition = touch.position;
                if (Time.time - lastTapTime > timeBetweenTaps)
                    taps = 0;
            }
            else if (Vector2.Distance(touch.position, startPosition) > distanceLimit)
            {
                isTracking = false;
            }
            if (!isTracking || touch.phase != TouchPhase.Ended)
                return;
            isTracking = false;
            lastTapTime = Time.time;
            if (++taps < NumberOfTapsRequired)
                return;
            taps = 0;
            State = GestureState.Ended;
            ScreenPosition = touch.position;
            NumPointers = 1;
            Tapped?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace TouchScript.Gestures.TransformGestures
{
    public class ScreenTransformGesture : Gesture
    {
        public event EventHandler<EventArgs> TransformStarted, Transformed;
        public float DeltaScale { get; private set; } = 1f;

        float lastSpread;

        void Update()
        {
            Touch[] touches = ReadTouches().Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled).ToArray();
            if (touches.Length != NumPointers)
            {
                State = GestureState.Idle;
                NumPointers = touches.Length;
                if (touches.Length > 0)
                {
                    ScreenPosition = Mean(touches);
                    lastSpread = Spread(touches);
                }
                return;
            }
            if (!touches.Any(t => t.phase == TouchPhase.Moved))
                return;
            if (State == GestureState.Idle)
            {
                State = GestureState.Began;
                DeltaScale = 1f;
                TransformStarted?.Invoke(this, EventArgs.Empty);
            }
            State = GestureState.Changed;
            ScreenPosition = Mean(touches);
            float spread = Spread(touches);
            DeltaScale = touches.Length > 1 && lastSpread > 0 ? spread / lastSpread : 1f;
            lastSpread = spread;
            Transformed?.Invoke(this, EventArgs.Empty);
        }

        static Vector2 Mean(Touch[] touches) => touches.Aggregate(Vector2.zero, (sum, t) => sum + t.position) * (1f / touches.Length);

        static float Spread(Touch[] touches) => touches.Length > 1 ? Vector2.Distance(touches[0].position, touches[1].position) : 0f;
    }
}
