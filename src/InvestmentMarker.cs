/*
 * Shows a clickable marker's canvas only while a raycast from the marker toward the camera first
 * hits the camera or a marker. It also keeps a selection flag that clicks toggle and outside
 * callers set. Start caches the main camera, canvas and image, then clears the selection and
 * switches on the per-frame visibility check that Update runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvestmentMarker : Clickable
{
    public Transform rotationCenter;
    public Transform startPoint;
    public Vector2 StartRotation;
    public float StartDistance = 20;

    public Color SelectedColor = Color.red;

    public bool isSelected;

    // LookAt
    private Camera m_Camera;
    private bool isShown;
    private Vector3 InitCameraCenterPosition;

    //canvas
    private Canvas canvas;
    private Image background;

    private bool uberSwitch;

    public override void Start()
    {
        base.Start();
        m_Camera = Camera.main;
        // Without a main camera the method stops here, so the canvas is never cached and the
        // switch stays false, which leaves Update doing nothing.
        if (m_Camera == null)
        {
            Debug.Log($"{this}No Camera Assigned!");
            return;
        }
        InitCameraCenterPosition = rotationCenter.position;

        canvas = GetComponentInChildren<Canvas>();
        background = GetComponentInChildren<Image>();

        uberSwitch = true;
        Deselect();
        Enabled(true);
    }

    private void Enabled(bool yn)
    {
        // Sets the canvas and the per-frame switch together, so turning the marker off also stops
        // the raycast from showing the canvas again.
        uberSwitch = canvas.enabled = yn;
    }

    public void Deselect()
    {
        isSelected = false;
    }

    public void Select()
    {
        isSelected = true;
    }

    public override void Click()
    {
        // A marker hidden by the visibility check ignores clicks and keeps its selection state.
        if (!canvas.enabled)
            return;

        base.Click();

        isSelected = !isSelected;
    }

    private void Update()
    {
        if (uberSwitch)
        {
            SeenByCamera();
        }
    }

    /// <summary>
    /// checks the current ray from cam to currentobject of being blocked
    /// </summary>
    private void SeenByCamera()
    {
        RaycastHit hit;
        var ray = m_Camera.transform.position - transform.position;
        // If the ray hits nothing, the canvas keeps whatever state it already had.
        if (Physics.Raycast(transform.position, ray, out hit))
        {
            Debug.DrawLine(transform.position, hit.point, Color.blue);

            if (hit.collider.tag.Equals("MainCamera") || hit.collider.tag.Equals("Marker"))
            {
                canvas.enabled = true;
            }
            else
            {
                canvas.enabled = false;
            }
        }
    }
}
