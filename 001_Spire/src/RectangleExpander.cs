/// <summary>
/// Grows a rectangle so that it includes given coordinates.
/// </summary>
internal struct RectangleExpander
{
    /// <summary>
    /// Determines the left and right boundaries.
    /// Determines the upper and lower boundaries.
    /// </summary>
    /// <param name="point">The point to determine the boundaries with.</param>
    public static void IncludePoint(ref System.Drawing.RectangleF rect, System.Drawing.PointF point)
    {
        IncludeHorizontal(ref rect, point.X);
        IncludeVertical(ref rect, point.Y);
    }

    /// <summary>
    /// Determines the boundaries with the position of x.
    /// </summary>
    public static void IncludeHorizontal(ref System.Drawing.RectangleF rect, float x)
    {
        if (x < rect.X)
        {
            // Width is set from the old Right before X moves; in the other order Right would
            // already have shifted.
            rect.Width = rect.Right - x;
            rect.X = x;
            return;
        }
        // Only one side can grow per call, because a value left of X cannot also lie right of
        // Right.
        if (x > rect.Right)
        {
            rect.Width = x - rect.X;
        }
    }

    /// <summary>
    /// Determines the boundaries with the position of y.
    /// </summary>
    public static void IncludeVertical(ref System.Drawing.RectangleF rect, float y)
    {
        if (y < rect.Y)
        {
            // Height is taken from the old Bottom before Y changes, keeping Bottom fixed.
            rect.Height = rect.Bottom - y;
            rect.Y = y;
            return;
        }
        if (y > rect.Bottom)
        {
            rect.Height = y - rect.Y;
        }
    }
}
