/*
 * Play starts a coroutine that calls StartAnimation once, then UpdateAnimation each frame with the
 * eased fraction of the elapsed second, starting at 0, and FinishAnimation once a second has
 * passed. UpdateAnimation may never see exactly 1, so final values belong in FinishAnimation.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays over one second, eased in and out.
/// </summary>
public abstract class MyAnimation : MonoBehaviour
{
    public abstract void StartAnimation();

    public abstract void UpdateAnimation(float factor);

    public abstract void FinishAnimation();

    public virtual void Play()
    {
        StartCoroutine(PlayRoutine());
    }

    private IEnumerator PlayRoutine()
    {
        float startTime = Time.time;
        StartAnimation();
        while (startTime + 1f > Time.time)
        {
            UpdateAnimation(new AccelerateDecelerateInterpolator().Interpolate(Time.time - startTime, 1f));
            yield return null;
        }
        FinishAnimation();
    }
}
