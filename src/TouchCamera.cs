/*
 * Turns TouchScript gestures into Roam input, and taps into clicks on world objects. Awake caches
 * the sibling Camera, TouchLayer, Roam and Look components, and OnEnable and OnDisable add and
 * remove the gesture handlers as a pair. EnableCamera switches the camera and its touch layer,
 * picks which of Roam or Look runs through SwitchMode, then raises OnCameraSwitch. Gesture
 * handlers do nothing while isON is false; one-finger drags go to Roam and Look, and multi-finger
 * drags go only to Look. The rotation center can be swapped and restored, and scripted moves run
 * Roam's coroutines on this component.
 */
using UnityEngine;
using UnityEngine.UI;
using TouchScript.Gestures;
using TouchScript.Layers;
using TouchScript.Gestures.TransformGestures;

[RequireComponent(typeof(Camera))]
[RequireComponent(typeof(TapGesture))]
[RequireComponent(typeof(TouchLayer))]
[RequireComponent(typeof (ScreenTransformGesture))]

public class TouchCamera: AppObject, ITouchCamera {

    /// <summary>
    /// Raised by EnableCamera after the mode switch, so listeners see the new mode and on/off
    /// state.
    /// </summary>
    public delegate void TouchCameraEvent(TouchCamera touchCamera, TouchCameraMode touchCameraMode, bool isOn);
    public static event TouchCameraEvent OnCameraSwitch;

    public TouchCameraType cameraType;

    public LayerMask clickableLayer;
    public LayerMask visibleLayers;

    [HideInInspector]
    public Camera Camera;

    protected Roam roam;
    protected Look look;

    public bool isON;
    public TouchCameraMode mode;
    [HideInInspector]
    public Vector3 camStartPosition = Vector3.zero;
    [SerializeField]
    private TapGesture tapGesture;
    [SerializeField]
    private TapGesture doubleTapGesture;
    [SerializeField]
    private ScreenTransformGesture scaleGesture;
    [SerializeField]
    private ScreenTransformGesture transformGesture;
    private TouchLayer touchLayer;

	private bool isDraggable;

    /// <summary>
    /// Center in use before the last SetRoamRotationCenter, kept for RestoreRotationCenter.
    /// </summary>
    private Transform prevRotationCenter;

    public override void Awake() {
        base.Awake();
        Camera = GetComponent<Camera>();
		touchLayer = GetComponent<TouchLayer>();
        roam = GetComponent<Roam>();
        // Roam and Look are read from this GameObject; Look starts disabled so that only
        // SwitchMode turns it on.
        look = GetComponent<Look>();
        if(roam == null)
            Debug.Log(this + "ROAM is NULL");

        if(look == null)
            Debug.Log(this + "look is NULL");
        else
            look.enabled = false;
    }

    void OnEnable()
    {
        // OnDisable removes exactly this set of handlers, so enabling the component again does not
        // subscribe twice.
        tapGesture.Tapped += TapGesture_Tapped;
        doubleTapGesture.Tapped += DoubleTapGesture_Tapped;
        scaleGesture.Transformed += ScaleGesture_Transformed;
        transformGesture.Transformed += TransformGesture_Transformed;
        transformGesture.TransformStarted += TransformGesture_TransformStarted;
    }

    void OnDisable()
    {
        tapGesture.Tapped -= TapGesture_Tapped;
        doubleTapGesture.Tapped -= DoubleTapGesture_Tapped;
        scaleGesture.Transformed -= ScaleGesture_Transformed;
        transformGesture.Transformed -= TransformGesture_Transformed;
        transformGesture.TransformStarted -= TransformGesture_TransformStarted;
    }

    public virtual void Start () {
        //save camera starting position for restart
        camStartPosition = transform.position;
        // Reads roam.startRotationCenterTransform, which Roam.Start overwrites from
        // rotationCenterTransform; if this Start runs first, it uses the serialized value.
        transform.LookAt(roam.startRotationCenterTransform);
        prevRotationCenter = roam.startRotationCenterTransform;
    }
	public virtual void EnableCamera(bool yn, TouchCameraMode cameraMode) {
		// Without a TouchLayer nothing changes, not even isON or the mode.
		if (touchLayer == null) {
			Debug.Log (this + "TouchLayerNull");
			return;
		}
        //disable all components and functionality
        Camera.enabled = yn;
		touchLayer.enabled = yn;
        isON = yn;
        // SwitchMode runs when turning off too, so a camera that is off still has cameraMode's
        // component selected.
        SwitchMode(cameraMode);

        if (OnCameraSwitch != null)
        {
            OnCameraSwitch(this, cameraMode, isON);
        }

    }

    public void SwitchMode(TouchCameraMode newMode)
    {
        //turn of functionality
        roam.enabled = false;
        // Both behaviours are disabled first so that at most one runs, and Off leaves both
        // disabled. The eye mask is reset to None on every switch.
        if (look != null)
            look.enabled = false;
        Camera.stereoTargetEye = StereoTargetEyeMask.None;
        switch (newMode)
        {
            //turn on required functionality
            case TouchCameraMode.Off:
                break;
            case TouchCameraMode.Look:
                look.enabled = true;
                break;
            case TouchCameraMode.Roam:
                roam.enabled = true;
                break;
        }
        mode = newMode;
    }

    /// <summary>
    /// The mask set here stays until ResetVisibleLayers restores the serialized visibleLayers.
    /// </summary>
    public void UpdateVisibleLayers(LayerMask newLayers)
    {
        Camera.cullingMask = newLayers.value;
    }

    public void ResetVisibleLayers()
    {
        Camera.cullingMask = visibleLayers.value;
    }

    #region InputEvents

    //Gestures and events

    public virtual void TapGesture_Tapped(object sender, System.EventArgs e)
    {
        // Taps are ignored while the camera is off or Look is running, and only the Ended gesture
        // state is handled.
        if (!isON)
            return;
        if (look != null && look.enabled)
            return;
        if (tapGesture.State == TouchScript.Gestures.Gesture.GestureState.Ended)
        {
            Vector2 touch = tapGesture.ScreenPosition;
            HandleOnTapped(touch.x, touch.y);
        }
    }

    public virtual void DoubleTapGesture_Tapped(object sender, System.EventArgs e)
    {
        if (!isON)
            return;
        if (look != null && look.enabled)
            return;
        if (doubleTapGesture.State == TouchScript.Gestures.Gesture.GestureState.Ended)
        {
            HandleOnDoubleTapped(doubleTapGesture.ScreenPosition);
        }
    }

    public virtual void HandleOnTapped(float x, float y)
    {
        //handle world space taps
        RaycastHit hit;
        // Only the first collider hit on clickableLayer counts, and the Clickable must sit on that
        // collider's own GameObject; a miss, or a collider without one, does nothing.
        if (Physics.Raycast(Camera.ScreenPointToRay(new Vector3(x, y, 0)), out hit, Mathf.Infinity, clickableLayer))
        {
            Clickable clickable = hit.collider.GetComponent<Clickable>();
            if (clickable != null)
                clickable.Click();
        }
    }

    /// <summary>
    /// Empty hook for subclasses; a double tap has no effect here.
    /// </summary>
    public virtual void HandleOnDoubleTapped(Vector2 poz)
    {
        //handle world space double taps
    }

    public virtual void ScaleGesture_Transformed(object sender, System.EventArgs e)
    {
        if (!isON)
            return;
        // DeltaScale is the pinch ratio for this update, and Roam turns its distance from 1 into a
        // forward speed.
        roam.onScale(scaleGesture.DeltaScale);
    }

    public virtual void TransformGesture_TransformStarted(object sender, System.EventArgs e)
    {
        float x = transformGesture.ScreenPosition.x;
        float y = transformGesture.ScreenPosition.y;

        if (!isON)
            return;

        // One pointer drives both Roam and Look; with more pointers only Look is started or moved,
        // so Roam never orbits from a multi-finger drag.
        if (transformGesture.NumPointers == 1)
        {
            //Apply only XZ movement
            roam.OnTouchStart(x, y);
            if (look != null)
                look.OnTouchStart(x, y);
        }
        else
        {
            if (look != null)
                look.OnTouchStart(x, y);
        }
    }

    public virtual void TransformGesture_Transformed(object sender, System.EventArgs e)
    {
        float x = transformGesture.ScreenPosition.x;
        float y = transformGesture.ScreenPosition.y;

        if (!isON)
            return;
        if (transformGesture.NumPointers == 1)
        {
            //Apply only XZ movement
            roam.OnTouchMove(x, y);
            if (look != null)
                look.OnTouchMove(x, y);
        }
        else
        {
            if (look != null)
                look.OnTouchMove(x, y);
        }
    }

    public virtual void CameraRestart()
    {
        // Acts only in Roam mode: it turns Roam back on if needed, restores the starting center
        // and animates to the position saved in Start.
        if (mode != TouchCameraMode.Roam)
            return;

        if (!roam.enabled)
        {
            roam.enabled = true;
        }
        ResetRoamRotationCenter();
        MoveToPosition(camStartPosition);
    }

    public void SetLookLocation(Transform lookPlace)
    {
        look.lookPlace = lookPlace;
    }

    public Transform GetRotationCenter()
    {
        return roam.rotationCenterTransform;
    }


    public void ResetRoamRotationCenter() {
		roam.rotationCenterTransform = roam.startRotationCenterTransform;
		transform.LookAt(roam.rotationCenterTransform);
	}

    /// <summary>
    /// SetRoamRotationCenter records the center it replaces, so calling this again and again swaps
    /// between the last two centers.
    /// </summary>
    public void RestoreRotationCenter() {
        Debug.Log(this + "Current: "+roam.rotationCenterTransform+" "+prevRotationCenter);
        if (prevRotationCenter != null) {
            SetRoamRotationCenter(prevRotationCenter);
        }
    }

    /// <summary>
    /// The parameter hides the component's transform, so the look-at below uses this.transform.
    /// </summary>
    public void SetRoamRotationCenter(Transform transform) {
        prevRotationCenter = roam.rotationCenterTransform;
		roam.rotationCenterTransform = transform;

        this.transform.LookAt(roam.rotationCenterTransform);
	}

    #endregion

    #region Animations 

    /// <summary>
    /// These start Roam's coroutines on this component. Nothing here stops one that is already
    /// running, so overlapping calls all move the camera each frame.
    /// </summary>
    public void AnimateRotate(Vector3 toDegree, float minDegrees, float time) {
        StartCoroutine(roam.RotateAnimationRoutine(toDegree, minDegrees, time));
    }

    public void MoveToTarget(Transform target) {
        StartCoroutine(roam.MoveToTargetRoutine(target));
    }

    public void MoveToPosition(Vector3 target) {
        StartCoroutine(roam.MoveToPositionRoutine(target));
    }

    #endregion
}
