/*
 * Turns touch input into scaling and spinning of one assigned transform. Two fingers pinch to
 * scale it, and one finger drags to rotate it. Start records its starting scale and derives the
 * allowed range from the x component, from half to five times that size.
 */
using UnityEngine;

public class PinchToZoom : MonoBehaviour
{
    public float ZoomSpeed = 0.1f;
    [SerializeField] Transform transformToRotate;

    private float maxScale = 1f;
    private Vector3 initialScale;
    private float minScale;
    private ARCamera arCamera;

    void Start()
    {
        initialScale = transformToRotate.localScale;
        minScale = initialScale.x * 0.5f;
        maxScale = initialScale.x * 5;
        arCamera = GetComponent<ARCamera>();
    }

    void Update()
    {
        if (Input.touchCount == 2)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float currentMagnitude = (touchZero.position - touchOne.position).magnitude;

            // Positive when the fingers move together, so the subtraction below shrinks the model.
            // For example, fingers going from 300 to 280 pixels apart give 20, and with ZoomSpeed
            // 0.1 each axis drops by 0.02.
            float difference = prevMagnitude - currentMagnitude;
            Vector3 multiplier = Vector3.one * difference;

            transformToRotate.localScale -= multiplier * ZoomSpeed * 0.01f;
            // Only the x component is clamped, and all three axes are then set to it, so the scale
            // stays uniform and within the start range.
            transformToRotate.localScale = Vector3.one * Mathf.Clamp(transformToRotate.localScale.x, minScale, maxScale);

            Debug.Log($"{multiplier}Delta: {difference}");
        }
        else if (Input.touchCount == 1)
        {
            var touch = Input.GetTouch(0);

            // Each frame's horizontal movement turns the model further around world up.
            transformToRotate.rotation = Quaternion.AngleAxis(-touch.deltaPosition.x * ZoomSpeed, Vector3.up) * transformToRotate.rotation;
        }
    }
}
