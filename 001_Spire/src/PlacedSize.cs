/*
 * A mutable value type that pairs a location with a width and height.
 */
using System.Drawing;

internal struct PlacedSize
{
    internal PointF Location;
    internal float Width;
    internal float Height;
    internal PlacedSize(PointF location, float width, float height)
    {
        this.Location = location;
        this.Width = width;
        this.Height = height;
    }

}
