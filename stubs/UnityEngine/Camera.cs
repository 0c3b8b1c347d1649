// Stand-in for Unity's Camera, a perspective camera over the stand-in's Screen that renders nothing,
// and for AnimationCurve, evaluated linearly between its keys.
using System.Linq;

namespace UnityEngine
{
    public enum StereoTargetEyeMask { None, Left, Right, Both }

    public class Camera : Behaviour
    {
        public int cullingMask { get; set; } = -1;
        public StereoTargetEyeMask stereoTargetEye { get; set; } = StereoTargetEyeMask.Both;
        public float fieldOfView { get; set; } = 60f;

        public static Camera main => Player.components.OfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = Mathf.Tan(fieldOfView / 2 * Mathf.Deg2Rad);
            var view = new Vector3((2 * position.x / Screen.width - 1) * tan * Screen.width / Screen.height,
                (2 * position.y / Screen.height - 1) * tan, 1);
            // The ray starts at the camera's position here, whereas Unity's ScreenPointToRay
            // starts it on the near clipping plane.
            return new Ray(transform.position, transform.rotation * view);
        }
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
                return 0f;
            if (time <= keys[0].time)
                return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }
}
