/// <summary>
/// Grows a rectangle in place until it covers a given point or coordinate.
/// </summary>
internal struct RectangleBounds
{
    public static void Include(ref System.Drawing.RectangleF A_0, System.Drawing.PointF A_1)
    {
        RectangleBounds.IncludeX(ref A_0, A_1.X);
        RectangleBounds.IncludeY(ref A_0, A_1.Y);
    }

    public static void IncludeX(ref System.Drawing.RectangleF A_0, float A_1)
    {
        if (A_1 < A_0.X)
        {
            // For example, X 10 and Width 5 (Right 15) taking 4 give Width 11, then X 4; Width is
            // set first because Right reads the old X.
            A_0.Width = A_0.Right - A_1;
            A_0.X = A_1;
            return;
        }
        if (A_1 > A_0.Right)
        {
            A_0.Width = A_1 - A_0.X;
        }
    }

    public static void IncludeY(ref System.Drawing.RectangleF A_0, float A_1)
    {
        if (A_1 < A_0.Y)
        {
            A_0.Height = A_0.Bottom - A_1;
            A_0.Y = A_1;
            return;
        }
        if (A_1 > A_0.Bottom)
        {
            A_0.Height = A_1 - A_0.Y;
        }
    }
}
