/// <summary>
/// Grows a RectangleF to take in given coordinates, horizontally through SetLeft and vertically
/// through SetTop, which SetTopLeft applies to a copy before writing it back; a coordinate already
/// within the edges changes nothing.
/// </summary>
internal struct RectangleEdges
{
    public static void SetTopLeft(ref System.Drawing.RectangleF rect, System.Drawing.PointF point)
    {
        System.Drawing.RectangleF rectangleF = rect;
        SetLeft(ref rectangleF, point.X);
        SetTop(ref rectangleF, point.Y);
        rect = rectangleF;
    }

    public static void SetLeft(ref System.Drawing.RectangleF rect, float value)
    {
        float right = rect.Right;
        float num = rect.X;
        // For X 10 and Width 5 (right 15), value 4 gives X 4 and Width 11, while value 20 gives
        // Width 10.
        if (value < num)
        {
            rect.Width = right - value;
            rect.X = value;
        }
        else if (value > right)
        {
            rect.Width = value - num;
        }
    }

    public static void SetTop(ref System.Drawing.RectangleF rect, float value)
    {
        float bottom = rect.Bottom;
        float num = rect.Y;
        if (value < num)
        {
            rect.Height = bottom - value;
            rect.Y = value;
        }
        else if (value > bottom)
        {
            rect.Height = value - num;
        }
    }
}
