    /// <summary>
    /// Static helpers that grow a RectangleF so it takes in a given coordinate or point, moving
    /// only the edge that coordinate lies beyond. A value already inside the rectangle, or equal to
    /// an edge, leaves it unchanged.
    /// </summary>
    internal struct RectangleEdges
    {
        public static void SetTopLeft(ref System.Drawing.RectangleF rect, System.Drawing.PointF point)
        {
            SetLeft(ref rect, point.X);
            SetTop(ref rect, point.Y);
        }

        public static void SetLeft(ref System.Drawing.RectangleF rect, float value)
        {
            if (value < rect.X)
            {
                // Width must be computed from the old Right before X moves: with X=10, Width=20
                // and value 5, Width becomes 25 and X becomes 5, so Right stays 30.
                rect.Width = rect.Right - value;
                rect.X = value;
                return;
            }
            if (value > rect.Right)
            {
                rect.Width = value - rect.X;
            }
        }

        public static void SetTop(ref System.Drawing.RectangleF rect, float value)
        {
            if (value < rect.Y)
            {
                rect.Height = rect.Bottom - value;
                rect.Y = value;
            }
            else if (value > rect.Bottom)
            {
                rect.Height = value - rect.Y;
            }
        }
    }
