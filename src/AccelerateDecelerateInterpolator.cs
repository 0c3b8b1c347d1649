/*
 * Half-cosine easing, slow at both ends: 0, 0.5 and 1 map to themselves.
 */
using UnityEngine;

public class AccelerateDecelerateInterpolator : Interpolator
{
    public override float Interpolate(float input)
    {
        return Mathf.Cos((input + 1) * Mathf.PI) / 2f + 0.5f;
    }
}
