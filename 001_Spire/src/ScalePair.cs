/*
 * Immutable pair of horizontal and vertical floats, fixed at construction and read back through
 * two methods.
 */
using Spire.Presentation.Drawing;

internal class ScalePair : EffectNode
{
    private readonly float horizontal;

    private readonly float vertical;

    internal ScalePair(float horizontal, float vertical)
    {
        this.horizontal = horizontal;
        this.vertical = vertical;
    }

    public float Horizontal()
    {
        return horizontal;
    }

    public float Vertical()
    {
        return vertical;
    }
}
