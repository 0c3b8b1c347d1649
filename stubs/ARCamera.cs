// Stand-in for the AR SDK's camera component, which PinchToZoom looks up on its own object.
using UnityEngine;

public class ARCamera : MonoBehaviour { }
