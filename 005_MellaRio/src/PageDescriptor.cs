/// <summary>
/// Plain data holder with no behaviour of its own: identity, style, size and position, coordinate
/// extents, an index range, segment and child lists, and scale and offset factors. The constructor
/// sets nothing, so Values, Segments and Children start null.
/// </summary>
internal class PageDescriptor
{
    public int Id;
    public PageRange Style;
    internal double[] Values;
    internal int Width;
    internal int Height;
    internal int Left;
    internal int Top;
    internal double MinX;
    internal double MinY;
    internal double MaxX;
    internal double MaxY;
    internal double Spacing;
    internal double Tolerance;
    internal System.Collections.ArrayList Segments;
    internal int StartIndex;
    internal int EndIndex;
    internal int Level;
    internal int Order;
    internal System.Collections.ArrayList Children;
    internal System.Drawing.RectangleF Bounds;
    internal double OffsetX;
    internal double OffsetY;
    internal double ScaleX;
    internal double ScaleY;
    public PageDescriptor()
    {
    }
}
