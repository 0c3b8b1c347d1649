/// <summary>
/// Quadratic ease-out: 0 gives 0, 0.5 gives 0.75, 1 gives 1.
/// </summary>
public class DecelerateInterpolator : Interpolator
{
    public override float Interpolate(float input)
    {
        return 1f - (1f - input) * (1f - input);
    }
}
