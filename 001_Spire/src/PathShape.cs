/// <summary>
/// Wraps a GDI+ GraphicsPath of four points, optionally closed, and hit-tests points against its
/// vertices by even-odd crossing count. Draw hands the path to an animation sequence when one is
/// given. The path is released through the standard dispose pattern, and Default is an empty
/// instance.
/// </summary>
internal class PathShape : System.IDisposable
{
    private readonly System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

    private bool disposed;

    private static byte[] pointTypes;

    public static readonly PathShape Default;

    protected PathShape()
    {
    }

    public PathShape(System.Drawing.PointF A_0, System.Drawing.PointF A_1, System.Drawing.PointF A_2, System.Drawing.PointF A_3, bool A_4)
    {
        // Cloned so that setting the close flag never changes the shared array.
        byte[] a = (byte[])pointTypes.Clone();
        if (A_4)
        {
            // 128 is the GDI+ CloseSubpath flag, which joins the last point back to the first.
            a[3] |= 128;
        }
        this.path = new System.Drawing.Drawing2D.GraphicsPath(new System.Drawing.PointF[]
        {
            A_0,
            A_1,
            A_2,
            A_3
        }, a);
    }

    ~PathShape()
    {
        this.Dispose(false);
    }

    public void Dispose()
    {
        this.Dispose(true);
        System.GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }
        // Only an explicit Dispose releases the path, because the finalizer must not touch managed
        // objects that may already be finalized.
        if (disposing)
        {
            this.path.Dispose();
        }
        this.disposed = true;
    }

    public void Draw(RenderContext context, System.Drawing.Pen pen, System.Drawing.Brush brush, AnimationSequence2 animation)
    {
        if (animation != null && this.path.PointCount > 0)
        {
            animation.Timeline().__n5feceb66ffc86f38d952786c(this.path, 0.5f);
            animation.Effects().wng(this.path);
        }
    }

    public bool Contains(System.Drawing.PointF point)
    {
        if (this.path.PointCount != 0 && this.path.PathPoints.Length != 0)
        {
            return PathShape.Contains(point, this.path.PathPoints);
        }
        return false;
    }

    public static bool Contains(System.Drawing.PointF point, System.Drawing.PointF[] points)
    {
        int num = 0;
        for (int i = 1; i < points.Length; i++)
        {
            if (PathShape.Crosses(point, points[i], points[i - 1]))
            {
                num++;
            }
        }
        if (PathShape.Crosses(point, points[points.Length - 1], points[0]))
        {
            num++;
        }
        // An odd number of crossings means the point lies inside.
        return num % 2 != 0;
    }

    private static bool Crosses(System.Drawing.PointF point, System.Drawing.PointF start, System.Drawing.PointF end)
    {
        float x = end.X;
        float y = end.Y;
        float x2 = start.X;
        float num = start.Y;
        // An edge counts only if its ends fall on opposite sides of the point's X, with one end
        // strictly left; this also keeps x and x2 unequal, so the slope division is defined.
        if ((x < point.X && x2 >= point.X) || (x >= point.X && x2 < point.X))
        {
            float num2 = (y - num) / (x - x2);
            float num3 = num2 * (point.X - x2) + num;
            // For example, start (0,0), end (10,10) and point (5,2) give slope 1 and an edge Y of
            // 5, and 5 > 2 counts as a crossing.
            return num3 > point.Y;
        }
        return false;
    }

    static PathShape()
    {
        PathShape.pointTypes = new byte[]
        {
            0,
            1,
            1,
            1
        };
        PathShape.Default = new PathShape();
    }
}
