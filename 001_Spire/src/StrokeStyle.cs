/*
 * Holds a stroke colour and width on top of ColorStop2 and compares two strokes by value.
 */
using System.Drawing;

class StrokeStyle : ColorStop2
{
    private Color color;
    private float width;

    public Color Color
    {
        get { return this.color; }
        set { this.color = value; }
    }

    public float Width
    {
        get { return this.width; }
        set { this.width = value; }
    }

    internal bool IsSameAs(StrokeStyle other)
    {
        // Width must match exactly, and then each of the A, R, G and B channels must match. Colour
        // names are ignored, so a named red equals a red built from the same ARGB values.
        if (this.Width != other.Width)
        {
            return false;
        }
        if (this.Color.A != other.Color.A)
        {
            return false;
        }
        if (this.Color.R != other.Color.R)
        {
            return false;
        }
        if (this.Color.G != other.Color.G)
        {
            return false;
        }
        return this.Color.B == other.Color.B;
    }
}
