using UnityEngine;

/// <summary>
/// Stands the camera at lookPlace and turns it by the drag: left and right about the world up, up
/// and down about its own right.
/// </summary>
public class Look : MonoBehaviour
{
    public Transform lookPlace;
    public float rotationTouchFactor = 0.2f;

    private Vector2 lastTouch;

    void Update()
    {
        if (lookPlace != null)
        {
            transform.position = lookPlace.position;
        }
    }

    public void OnTouchStart(float x, float y)
    {
        lastTouch = new Vector2(x, y);
    }

    public void OnTouchMove(float x, float y)
    {
        Vector2 drag = new Vector2(x, y) - lastTouch;
        lastTouch = new Vector2(x, y);
        if (!enabled)
            return;

        transform.RotateAround(transform.position, Vector3.up, drag.x * rotationTouchFactor);
        transform.RotateAround(transform.position, transform.right, -drag.y * rotationTouchFactor);
    }
}
