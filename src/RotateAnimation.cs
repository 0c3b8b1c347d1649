/*
 * Rotates a RectTransform from its Euler angles at animation start to toAngle, interpolated by the
 * factor passed to UpdateAnimation.
 */
using UnityEngine;

public class RotateAnimation : MyAnimation {
    public Vector3 toAngle;

    private Vector3 startAngle;

    private RectTransform rectTransform;

    private void Start() {
        rectTransform = GetComponent<RectTransform>();
    }

    public override void StartAnimation() {
        startAngle = rectTransform.eulerAngles;
    }

    public override void UpdateAnimation(float factor) {
        // Each axis is lerped on its own, so going from 350 to 10 sweeps back through 180 rather
        // than turning 20 degrees.
        rectTransform.eulerAngles = Vector3.Lerp(startAngle, toAngle, factor);
    }

    public override void FinishAnimation() {
        rectTransform.eulerAngles = toAngle;
    }
}
