/*
 * Bundles a position with separate horizontal and vertical scale factors as a plain mutable value
 * type.
 */
using System.Drawing;

internal struct PointAndScale
{
    internal PointF Position;

    internal float ScaleX;

    internal float ScaleY;

    internal PointAndScale(PointF position, float scaleX, float scaleY)
    {
        this.Position = position;
        this.ScaleX = scaleX;
        this.ScaleY = scaleY;
    }
}
