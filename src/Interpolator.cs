using UnityEngine;

/// <summary>
/// Eases an input from 0 to 1.
/// </summary>
public abstract class Interpolator
{
    public abstract float Interpolate(float input);

    public float Interpolate(float time, float duration)
    {
        return Interpolate(Mathf.Clamp01(time / duration));
    }
}
