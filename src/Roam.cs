/*
 * Drives a camera that orbits a rotation center. Touch drags set a yaw and pitch speed, and pinch
 * or scroll sets a forward speed; both fade to zero over about a second after the last input. Each
 * frame, Update first casts six short probes, which push the camera off nearby geometry and decide
 * which moves are allowed. It then applies the orbit, the forward motion and an eased turn toward
 * the center. A parity test against a fixed point above the scene snaps the camera back to its
 * last outside pose when it ends inside geometry, and an AnimationCurve over distance sets a
 * height floor.
 */
using UnityEngine;
using System.Collections;

public class Roam : MonoBehaviour {
	
	public LayerMask rayCastLayer;
	/// <summary>
	/// Length of the six probe raycasts; half of it is also the lift above minY used when the
	/// camera drops to or below y = 0.
	/// </summary>
	private float raySize = 4;

	public float minY;
	public float scaleFactor = 100.0f;
	public float lookSpeed = 4.0f;
	public float rotationTouchFactor = 4.0f;
	public Vector3 rotationCenter;
	public Transform rotationCenterTransform;
	public Transform startRotationCenterTransform;
	/// <summary>
	/// Upper bound, in degrees per second, on the absolute yaw (x) and pitch (y) speed a drag can
	/// set.
	/// </summary>
	public Vector2 maxRotation = new Vector2(90f,90f);
	public float maxScale = 1f;

	private Vector2 lastTouch;
	private Vector2 lastDoubleTouch;
	private Vector2 lastTouchDistance;
	public Vector2 rotation = new Vector2(0f,0f);
	private Vector2 tempRot = new Vector2 (0f,0f); 
	// Current scale, based on amount of dragging the user does
	public float scale = 0f;

	/// <summary>
	/// Pose saved at the top of each frame in which isOutside holds; Update restores it when the
	/// camera ends a frame inside geometry.
	/// </summary>
	private Vector3 lastOutsidePosition;
	private Quaternion lastOutsideRotation;

	// The terrain gets changed by this curve over the distance to the center.
	public AnimationCurve yCurve;

	public float maxDistanceFromCenter = 0.001f;
	public float minDistanceFromCenter = 0.001f;
	public float minDistanceFromCenterFlat = 5f;
	/// <summary>
	/// Movement gates refreshed every frame by the isIntersectingSomething probes; true means
	/// nothing on rayCastLayer lies within raySize in that direction.
	/// </summary>
	private bool allowMoveBack = true;

	private bool allowMoveDown;
	private bool allowMoveUp;
	private bool allowMoveLeft;
	private bool allowMoveRight;
	private bool allowMoveFront;


	// Raycast values for headbutting something while lookin'
	public float distanceToCenter = 0f;
	
	/// <summary>
	/// Time and value of the last drag or scale input; Update fades rotation and scale from these
	/// toward zero.
	/// </summary>
	private float lastMoveTime;
	private Vector2 lastMoveRotation = new Vector2(0f,0f);
	private float lastMoveScale;
	private float lastScaleTime;
	
	public bool isEnabled = true;

	private bool isAnimating = false;

	void Start () {
		// save center position for later reevaluation
		startRotationCenterTransform = rotationCenterTransform;
	}

    public void ToogleOperations(bool yn) {
		isEnabled = yn;
	}

	/// <summary>
	/// Clears the current speed so a new gesture does not inherit the last one, and stores the
	/// first point so OnTouchMove can measure deltas from it.
	/// </summary>
	public void OnTouchStart(float x, float y) {
		lastTouchDistance = new Vector2(0f, 0f);
		rotation = new Vector2(0f, 0f);
		lastMoveRotation = rotation;
		lastTouch = new Vector2(x, y);
	}
	
	public void OnTouchMove(float x, float y) {
		lastTouchDistance = new Vector2(x - lastTouch.x, y - lastTouch.y);
		lastTouch = new Vector2(x, y);
		
		// Screen delta becomes angular speed, with y negated for pitch. Example: with
		// rotationTouchFactor 4 and maxRotation.x 90, a 30-pixel horizontal move gives 120, which
		// the clamp below cuts to 90.
		rotation = new Vector2(lastTouchDistance.x * rotationTouchFactor, -lastTouchDistance.y * rotationTouchFactor);
	
		if (Mathf.Abs(rotation.x) > maxRotation.x) {
			rotation.x = Mathf.Sign(rotation.x) * maxRotation.x;
		}
		
		if (Mathf.Abs(rotation.y) > maxRotation.y) {
			rotation.y = Mathf.Sign(rotation.y) * maxRotation.y;
		}

		lastMoveRotation = rotation;
		lastMoveTime = Time.time;
	}
	
	// Sets the scale value to the given value
	public void onScale(float newScale) {
		// newScale = 1 + scale
		scale = (newScale - 1) * scaleFactor;
		
		// A ratio of 1 means no motion. Example: the scroll wheel passes 1.05, giving 0.05 × 100 =
		// 5, which this clamp cuts to maxScale 1; 0.95 gives −1.
		if (Mathf.Abs(scale) > maxScale) {
			scale = Mathf.Sign(scale) * maxScale;
		}
		
		lastMoveScale = scale;
		lastScaleTime = Time.time;
	}
	
	// DEBUG TEST FUNCTION
	public void MoveForward (float meters, float time) {
		StartCoroutine(MoveForwardRoutine(meters,time));
	}

	private IEnumerator MoveForwardRoutine (float meters, float time) {

		isAnimating = true;

		float factor = 0;
		float startTime = Time.time;

		while(factor < 1) {
			float lastFactor = factor;
			// Only the increase in the eased factor is applied each frame, so the steps add up to
			// meters times the last factor and the move follows the easing curve.
			factor = new AccelerateDecelerateInterpolator().Interpolate( Mathf.Clamp01((Time.time - startTime)/ time));
			float factorDiff = factor - lastFactor;
			
			transform.Translate(Vector3.forward * meters * factorDiff, Space.Self);

			yield return null;
		}

		isAnimating = false;
	}

	// DEBUG TEST FUNCTION
	public void Rotate(float degreesX, float degreesY, float time) {
		StartCoroutine (RotateRoutine (degreesX, degreesY, time));
	}

	private IEnumerator RotateRoutine (float degreesX, float degreesY, float time) {
		isAnimating = true;
		
		float factor = 0;
		float startTime = Time.time;
		
		while(factor < 1) {
			float lastFactor = factor;
			factor = new AccelerateDecelerateInterpolator().Interpolate( Mathf.Clamp01((Time.time - startTime)/ time));
			float factorDiff = factor - lastFactor;
			
			// Yaw turns about the world up axis and pitch about the camera's own right axis, both
			// through rotationCenterTransform rather than the rotationCenter field.
			transform.RotateAround(rotationCenterTransform.position, Vector3.up, factorDiff * degreesX);
			transform.RotateAround(rotationCenterTransform.position, transform.right, factorDiff * degreesY);
			
			yield return null;
		}
		
		isAnimating = false;
	}
	
	void Update () {

		// The probes run before the isEnabled check, so their push away from nearby geometry and
		// their gates update even while input is off.
		isIntersectingSomethingUp (raySize);
		isIntersectingSomethingDown (raySize);
		isIntersectingSomethingRight (raySize);
		isIntersectingSomethingLeft (raySize);
		isIntersectingSomethingFront (raySize);
		isIntersectingSomethingBack (raySize);

		// Saved before this frame's movement, so a restore later in Update undoes everything moved
		// this frame.
		if (isOutside ()) {
			lastOutsidePosition = transform.position;
			lastOutsideRotation = transform.rotation;
		}
		
		// What this does: Every frame, the objects translation is automatically modified due to its rotation
		// towards or away from the rotation center.
		// When moving forward for example, the object automatically dips down, causing a smooth vertical movement.
		
		// Move the player into the position where he should stand, according to the touch-steering.

        if (!isEnabled) {
			return;
		}

		if (rotationCenterTransform != null) {
			rotationCenter = rotationCenterTransform.position;
		}
	
		// If we can move horizontally, we rotate around the center, so left and right, while facing the center.
		float rotateX = rotation.x;
		// When only one side is blocked, rotateX keeps just the sign away from that side: with
		// left free and right blocked, only values in [0, maxRotation.x] pass. When both or
		// neither are blocked, the speed is used unchanged.
		if (allowMoveLeft && !allowMoveRight) {
			rotateX = Mathf.Clamp(rotateX, 0f, maxRotation.x);
		} else if (!allowMoveLeft && allowMoveRight) {
			rotateX = Mathf.Clamp(rotateX, -maxRotation.x, 0f);
		}

		transform.RotateAround(rotationCenter, Vector3.up, rotateX * Time.deltaTime);

		// Don't allow vertical movement on rotation center
		float xzDistance =  Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(rotationCenter.x, rotationCenter.z));
		
		// Pitching up needs a clear up probe and a horizontal distance above
		// minDistanceFromCenterFlat, so the orbit cannot pass over the center; pitching down needs
		// the down, left and right probes all clear.
		if ((rotation.y > 0 && allowMoveUp && xzDistance > minDistanceFromCenterFlat) || 
		    (rotation.y < 0 && allowMoveDown && allowMoveLeft && allowMoveRight)) {
			transform.RotateAround(rotationCenter, transform.right, rotation.y * Time.deltaTime);
		}


		// Smoothen the touch input
		float delta = Time.time - lastMoveTime;
		// The fade lasts one second: the eased delta moves rotation from lastMoveRotation toward
		// zero, and from one second after the last drag onward rotation stays zero.
		if (delta < 1f) {
			delta = new DecelerateInterpolator().Interpolate(delta);
		} else {
			delta = 1f;
		}
		rotation = Vector2.Lerp(lastMoveRotation, Vector2.zero, delta);

		// Calculate the distance, which changes (and modifies the heigth) while we rotate on the vertical axis.
		distanceToCenter = Vector3.Distance(rotationCenter, transform.position);
		
		// Scaling
		if ((((distanceToCenter > minDistanceFromCenter) && (scale > 0)) || ((distanceToCenter < maxDistanceFromCenter) && (scale < 0)))) {
		
			// Forward motion needs both the distance test above and a clear front or back probe in
			// the direction of travel.
			if (scale > 0 && allowMoveFront || scale < 0 && allowMoveBack) {
				transform.Translate(Vector3.forward * scale * Time.deltaTime, Space.Self);
			}
		}
		
		// Smoothed touch input for scaling
		delta = Time.time - lastScaleTime;
		// Same one-second fade as rotation, applied to the forward speed.
		if (delta < 1) {
			delta = new DecelerateInterpolator().Interpolate(delta);
		} else {
			delta = 1f;
		}
		scale = Mathf.Lerp(lastMoveScale, 0f, delta);
		
		// Look at the center which the player is rotating around.
		Quaternion targetRotation = Quaternion.LookRotation(rotationCenter - transform.position);
		// Slerp by lookSpeed × deltaTime turns only part of the way each frame, so the view eases
		// toward the center instead of snapping.
		transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, lookSpeed * Time.deltaTime);
		


		// Check to prevent wrong flipping, when going under something and collider is not detecting
		// entering the inside anymore.
		if (!isOutside()) {
			// An odd crossing count means the camera ended inside geometry, so it returns to the
			// pose saved at the top of this frame.
			transform.position = lastOutsidePosition;
			transform.rotation = lastOutsideRotation;
			scale = 0;
			rotation = new Vector2(0f, 0f);
		}
		
		// Move down/up according to the height chart the player wants to move on.
		float newY = yCurve.Evaluate(distanceToCenter);
		// Apply the vertical change gained from the curve to the player
		if (transform.position.y < newY || transform.position.y < minY) {
			// The curve gives a height floor by distance to the center. Example: a camera at y 3
			// where the curve gives 5 is lifted to 5; one at y 0 or below is put at minY + 2
			// (raySize 4) instead.
			Vector3 pos = transform.position;
			if (transform.position.y <= 0) {
				pos.y = minY + raySize*0.5f;
			} else {
				pos.y = newY;
			}
			transform.position = pos;
		}

		// Mathf.Clamp tests the lower bound first, so this only raises y to minY and never lowers
		// it.
		transform.position = new Vector3(transform.position.x, Mathf.Clamp(transform.position.y, minY, transform.position.y), transform.position.z);
		
		// The wheel feeds onScale like a pinch, with a fixed ratio for each frame it moves.
		if (Input.GetAxis("Mouse ScrollWheel") > 0) {
			onScale (1.05f);
		} else if (Input.GetAxis("Mouse ScrollWheel") < 0) {
			onScale (0.95f);
		}
	}

	/// <summary>
	/// Counts the surfaces on rayCastLayer crossed by the segment between the point (0, 100, 0) and
	/// the camera. After each hit the linecast restarts just past that hit, first toward the camera
	/// and then back toward the point, so surfaces missed from one side are caught from the other.
	/// </summary>
	private bool isOutside() {

		Vector3 testFrom;
		Vector3 outPoint = new Vector3(0, 100f, 0);
		Vector3 testTo = transform.position;
		Vector3 rayDirection = testTo - outPoint;
		rayDirection.Normalize();
		int counter = 0;

		testFrom = outPoint;
		while (testFrom != testTo) {	
			RaycastHit hit;
			if (Physics.Linecast (testFrom, testTo, out hit, rayCastLayer, QueryTriggerInteraction.Ignore)) {
				counter++;
				// Stepping a hundredth of a unit along the ray keeps the next linecast from
				// hitting the same surface again.
				testFrom = hit.point + rayDirection / 100f;
			} else {
				testFrom = testTo;
			}
		}

		while (testFrom != outPoint) {
			RaycastHit hit;
			if (Physics.Linecast (testFrom, outPoint, out hit, rayCastLayer, QueryTriggerInteraction.Ignore)) {
				counter++;
				testFrom = hit.point + -rayDirection / 100f;
			} else {
				testFrom = outPoint;
			}
		}

		// An even count means every entry into geometry has a matching exit, so the camera counts
		// as outside.
		if (counter % 2 == 0) {
			return true;
		}
		return false;
	}								


	/// <summary>
	/// On a hit, the probe closes that direction's gate and pushes the camera the opposite way by
	/// 1/d − 1/distance, which is zero at the probe's edge and grows as the hit gets closer.
	/// Example: with distance 4, a hit at 2 gives 0.25 and a hit at 0.5 gives 1.75 per frame.
	/// </summary>
	public void isIntersectingSomethingUp(float distance) {
		RaycastHit hit;
		if (Physics.Raycast (transform.position, transform.up, out hit, distance, rayCastLayer, QueryTriggerInteraction.Ignore)) {
			allowMoveUp = false;
			float rayDistance = Vector3.Distance(transform.position, hit.point);
			transform.Translate(Vector3.down * (1 / rayDistance - 1f / distance));
			Debug.DrawLine(transform.position, hit.point, Color.red);
		} else {
			allowMoveUp = true;
			Debug.DrawLine (transform.position, transform.position + transform.up * distance, Color.white);
		}
	}
	
	
	public void isIntersectingSomethingDown(float distance) {
		RaycastHit hit;
		if (Physics.Raycast (transform.position, -transform.up, out hit, distance, rayCastLayer, QueryTriggerInteraction.Ignore)) {
			allowMoveDown = false;
			float rayDistance = Vector3.Distance(transform.position, hit.point);
			transform.Translate(Vector3.up * (1 / rayDistance - 1f / distance));
			Debug.DrawLine(transform.position, hit.point, Color.red);
		} else {
			allowMoveDown = true;
			Debug.DrawLine (transform.position, transform.position - transform.up * distance, Color.white);
		}
	}

	public void isIntersectingSomethingLeft(float distance) {
		RaycastHit hit;
		if (Physics.Raycast (transform.position, -transform.right, out hit, distance, rayCastLayer, QueryTriggerInteraction.Ignore)) {
			allowMoveLeft = false;
			float rayDistance = Vector3.Distance(transform.position, hit.point);
			transform.Translate(Vector3.right * (1 / rayDistance - 1f / distance));
			Debug.DrawLine(transform.position, hit.point, Color.red);
		} else {
			allowMoveLeft = true;
			Debug.DrawLine (transform.position, transform.position - transform.right * distance, Color.white);
		}
	}

	public void isIntersectingSomethingRight(float distance) {
		RaycastHit hit;
		if (Physics.Raycast (transform.position, transform.right, out hit, distance, rayCastLayer, QueryTriggerInteraction.Ignore)) {
			allowMoveRight = false;
			float rayDistance = Vector3.Distance(transform.position, hit.point);
			transform.Translate(Vector3.left * (1 / rayDistance - 1f / distance));
			Debug.DrawLine(transform.position, hit.point, Color.red);
		} else {
			allowMoveRight = true;
			Debug.DrawLine (transform.position, transform.position + transform.right * distance, Color.white);
		}
	}

	public void isIntersectingSomethingFront(float distance) {
		RaycastHit hit;
		if (Physics.Raycast (transform.position, transform.forward, out hit, distance, rayCastLayer, QueryTriggerInteraction.Ignore)) {
			allowMoveFront = false;
			float rayDistance = Vector3.Distance(transform.position, hit.point);
			transform.Translate(Vector3.back * (1 / rayDistance - 1f / distance));
			Debug.DrawLine(transform.position, hit.point, Color.red);
		} else {
			allowMoveFront = true;
			Debug.DrawLine (transform.position, transform.position + transform.forward * distance, Color.white);
		}
	}

	public void isIntersectingSomethingBack(float distance) {
		RaycastHit hit;
		if (Physics.Raycast (transform.position, -transform.forward, out hit, distance, rayCastLayer, QueryTriggerInteraction.Ignore)) {
			allowMoveBack = false;
			float rayDistance = Vector3.Distance(transform.position, hit.point);
			transform.Translate(Vector3.forward * (1 / rayDistance - 1f / distance));
			Debug.DrawLine(transform.position, hit.point, Color.red);
		} else {
			Debug.DrawLine (transform.position, transform.position - transform.forward * distance, Color.white);
			allowMoveBack = true;
		}
	}


	/// <summary>
	/// Position is set from startPosition each frame, so the path is a straight eased line over one
	/// second while the camera keeps facing rotationCenterTransform.
	/// </summary>
	public IEnumerator MoveToPositionRoutine(Vector3 target) {
		
		float startTime = Time.time;
		
		Vector3 startPosition = transform.position;
		
		while (startTime + 1f > Time.time) {
			float delta = Time.time - startTime;
			
			float t = new AccelerateDecelerateInterpolator().Interpolate(delta, 1f);
			
			transform.LookAt(rotationCenterTransform);
			
			transform.position = Vector3.Lerp(startPosition, target, t);
			yield return null;
		}
	}
	
	// Animate a movement to another fully placed camera
	public IEnumerator MoveToTargetRoutine(Transform target) {
		
		// Blends from the pose captured at the start toward the target's current pose, so a target
		// that moves is followed during the second.
		float startTime = Time.time;
		
		Vector3 startPosition = transform.position;
		Quaternion startRotation = transform.rotation;
		
		while (startTime + 1f > Time.time) {
			float delta = Time.time - startTime;
			
			float t = new AccelerateDecelerateInterpolator().Interpolate(delta, 1f);
			
			transform.rotation = Quaternion.Lerp(startRotation, target.rotation, t);
			transform.position = Vector3.Lerp(startPosition, target.position, t);
			yield return null;
		}
	}

	/// <summary>
	/// Each frame applies deltaTime/animationTime of the shortest difference between toDegree and
	/// the starting euler angles, so over animationTime the whole difference is applied, pitch first
	/// and then yaw.
	/// </summary>
	public IEnumerator RotateAnimationRoutine(Vector3 toDegree, float minDegrees, float animationTime) {
		
		float startTime = Time.time;
		Debug.Log ("A");
		
		Vector3 startAngle = transform.eulerAngles;
		
		while(Time.time - startTime < animationTime) {
			
			float factor = Time.deltaTime / animationTime;
			
			// Pitch and yaw both pivot on the rotationCenter field, which is the value Update last
			// copied from rotationCenterTransform.
			Vector3 currentDegree = new Vector3(Mathf.DeltaAngle(startAngle.x, toDegree.x), Mathf.DeltaAngle(startAngle.y, toDegree.y), Mathf.DeltaAngle(startAngle.z, toDegree.z))*factor;
			
			transform.RotateAround(rotationCenter, transform.right, currentDegree.x);
			transform.RotateAround(rotationCenter, Vector3.up, currentDegree.y);
			
			
			
			yield return null;
		}
	}

	
	public IEnumerator DistanceAnimationRoutine(float metersFromCenter, float animationTime, Interpolator interpolator) {
		
		float startTime = Time.time;
		
		Vector3 startPosition = transform.position;

		float startDistance = Vector3.Distance(transform.position, rotationCenterTransform.position);
		
		// Finds the end position by moving the camera along its local forward and then putting it
		// back. Example: at 10 units from the center with metersFromCenter 4, it moves forward 6,
		// so a camera facing the center ends 4 away.
		transform.Translate(Vector3.forward * -(metersFromCenter-startDistance), Space.Self);
		Vector3 endPosition = transform.position;

		transform.position = startPosition;
		
		// The first frame only waits. The final assignment lands exactly on the end even if the
		// last frame of the loop stopped short.
		yield return null;
		
		while(Time.time - startTime < animationTime) {
			float factor = interpolator.Interpolate((Time.time - startTime) / animationTime);
			transform.position = Vector3.Lerp(startPosition, endPosition, factor);
			yield return null;
		}
		transform.position = endPosition;

	}
}
