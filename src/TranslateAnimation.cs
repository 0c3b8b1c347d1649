/*
 * Slides a RectTransform's anchoredPosition by the offset (x, y), linearly from where it sits when
 * the animation starts.
 */
using UnityEngine;

public class TranslateAnimation : MyAnimation {
    public int x;
    public int y;

    private Vector2 startPosition;

    private RectTransform rectTransform;

    public bool toCurrent;

    private void Awake() {
        rectTransform = GetComponent<RectTransform>();
        
    }

    public override void Play() {
        if (toCurrent) {
            SetCurrent();
        }
        base.Play();
    }

    public void SetCurrent() {
        // This steps back by the offset so the slide ends where the element now is: at (100,0)
        // with x=50, it jumps to (50,0) and slides to (100,0).
        rectTransform.anchoredPosition -= new Vector2(x, y);
    }

    public override void StartAnimation() {
        startPosition = rectTransform.anchoredPosition;
    }

    public override void UpdateAnimation(float factor) {
        rectTransform.anchoredPosition = startPosition + new Vector2(factor * x, factor * y);
    }

    public override void FinishAnimation() {
        rectTransform.anchoredPosition = startPosition + new Vector2(x, y);
        // Clearing the flag limits the step-back to one Play.
        toCurrent = false;
    }
}
