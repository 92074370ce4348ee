using System;
using System.Collections.Generic;

// Bounds2: written from its callers (the SmartArt layout algorithms and GeometryPath2.ComputeBounds): a box given by
// its left, top, right and bottom edges. aoue/aouf/aoug/aouh are the left, top, right and bottom edges, aoum/aoun the
// width and height. Built from several boxes it is the box that holds them all.
internal struct Bounds2
{
    private readonly double left;

    private readonly double top;

    private readonly double right;

    private readonly double bottom;

    public Bounds2(double left, double top, double right, double bottom)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }

    public Bounds2(IEnumerable<Bounds2> boxes)
    {
        bool any = false;
        double l = 0.0, t = 0.0, r = 0.0, b = 0.0;
        foreach (Bounds2 box in boxes)
        {
            if (!any)
            {
                l = box.left;
                t = box.top;
                r = box.right;
                b = box.bottom;
                any = true;
                continue;
            }
            l = Math.Min(l, box.left);
            t = Math.Min(t, box.top);
            r = Math.Max(r, box.right);
            b = Math.Max(b, box.bottom);
        }
        left = l;
        top = t;
        right = r;
        bottom = b;
    }

    public double aoue()
    {
        return left;
    }

    public double aouf()
    {
        return top;
    }

    public double aoug()
    {
        return right;
    }

    public double aouh()
    {
        return bottom;
    }

    public double aoum()
    {
        return right - left;
    }

    public double aoun()
    {
        return bottom - top;
    }
}

// BoundsCalculator: written from its caller (FlexLayoutRule's branches): the box that holds a set of points.
internal static class BoundsCalculator
{
    public static Bounds2 awpw(Point2D[] points)
    {
        if (points.Length == 0)
        {
            return default(Bounds2);
        }
        double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
        foreach (Point2D point in points)
        {
            minX = Math.Min(minX, point.X());
            minY = Math.Min(minY, point.Y());
            maxX = Math.Max(maxX, point.X());
            maxY = Math.Max(maxY, point.Y());
        }
        return new Bounds2(minX, minY, maxX, maxY);
    }
}
