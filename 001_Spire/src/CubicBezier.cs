/*
 * Holds one closed four-point GraphicsPath, draws it through a RenderContext with a brush and pen
 * chosen by a DataPoint, and hit-tests points against the path's points with an even-odd crossing
 * count.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CubicBezier : IDisposable
{
    protected CubicBezier() { }

    public CubicBezier(PointF A_0, PointF A_1, PointF A_2, PointF A_3, bool A_4)
    {
        // Clone so setting a bit below never alters the shared static type array.
        byte[] types = (byte[])PathTypes.Clone();
        if (A_4)
        {
            types[3] |= (byte)128;
        }

        path = new GraphicsPath(new PointF[] { A_0, A_1, A_2, A_3 }, types);
    }

    GraphicsPath path = new GraphicsPath();

    /// <summary>
    /// GDI+ point types: 0 starts the figure, 1 is a line point, and 129 is a line point with the
    /// 128 close-subpath bit set.
    /// </summary>
    static byte[] PathTypes = new byte[] { 0, 1, 1, 129 };

    /// <summary>
    /// Built with an empty path, so Contains returns false for it.
    /// </summary>
    public static readonly CubicBezier Empty = new CubicBezier();

    ~CubicBezier()
    {
        Dispose(false);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    bool disposed = false;

    protected virtual void Dispose(bool A_0)
    {
        if (!disposed)
        {
            // Only an explicit Dispose frees the path; the finalizer leaves managed objects alone.
            if (A_0)
            {
                path.Dispose();
            }

            disposed = true;
        }
    }

    public void Draw(RenderContext A_0, Pen A_1, Brush A_2, DataPoint A_3)
    {
        // Draw does nothing when the DataPoint is null.
        if (A_3 != null && A_3.clt().__n5feceb66ffc86f38d952786c())
        {
            A_2 =
				BrushFactory.ath(A_3.clt(), GeometryConverter.GetPathBounds(path), 0.5f);
        }

        if (A_3 != null && A_3.clt().__n4b227777d4dd1fc61c6f884f() != 0)
        {
            A_0.__n5feceb66ffc86f38d952786c(A_2, path);
        }

        if (A_3 != null && A_3.clu().mpz())
        {
            A_0.__n5feceb66ffc86f38d952786c(A_1, path);
        }
    }

    public bool Contains(PointF A_0)
    {
        if (path.PointCount == 0)
        {
            return false;
        }

        if (path.PathPoints.Length == 0)
        {
            return false;
        }

        return Contains(A_0, this.path.PathPoints);
    }

    /// <summary>
    /// Expects at least one point. Square (0,0),(2,0),(2,2),(0,2) with point (1,1): only the top
    /// edge crosses, giving a count of 1, which is odd, so the point is inside.
    /// </summary>
    public static bool Contains(PointF A_0, PointF[] A_1)
    {
        int intersectionCount = 0;
        for (int i = 1; i < A_1.Length; i++)
        {
            if (Crosses(A_0, A_1[i], A_1[i - 1]))
            {
                intersectionCount++;
            }
        }

        if (Crosses(A_0, A_1[A_1.Length - 1], A_1[0]))
        {
            intersectionCount++;
        }

        return (intersectionCount % 2 != 0);
    }

    private static bool Crosses(PointF A_0, PointF A_1, PointF A_2)
    {
        float x1 = A_2.X;
        float y1 = A_2.Y;
        float x2 = A_1.X;
        float y2 = A_1.Y;

        // The >= and < test counts a vertex exactly at the point's X once, and it skips vertical
        // edges so the division never has a zero divisor.
        if (x1 >= A_0.X && x2 < A_0.X)
        {
            // This is the edge's Y at the point's X, and it counts only when that Y is greater
            // than the point's Y.
            float x = (y1 - y2) / (x1 - x2) * (A_0.X - x2) + y2;
            return x > A_0.Y;
        }

        if (x2 >= A_0.X && x1 < A_0.X)
        {
            float x = (y1 - y2) / (x1 - x2) * (A_0.X - x2) + y2;
            return x > A_0.Y;
        }

        return false;
    }
}
