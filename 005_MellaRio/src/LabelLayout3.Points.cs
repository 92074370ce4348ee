using System;
using System.Collections;
using System.Drawing;

// LabelLayout3's point helpers, moved out of LabelLayout3.7.cs (whose other members need the guide
// formula classes) so that the pieces that use them build.
internal partial struct LabelLayout3
{
    //Points at distance d / 2 on both sides of (x1,y1), on the perpendicular to the line through (x0,y0) and (a,b)
    private static PointF[] GetLineCircleIntersections(double x0, double y0, double x1, double y1, double d,
        double a, double b)
    {
        if (b == y0)
        {
            PointF[] interpt = { new PointF((float)(x1), (float)(y1 - d / 2)),
                            new PointF((float)(x1), (float)(y1 + d / 2)) };
            return interpt;
        }
        if (a == x0)
        {
            PointF[] interpt = { new PointF((float)(x1 - d / 2), (float)(y1)),
                        new PointF((float)(x1 + d / 2), (float)(y1)) };
            return interpt;
        }

        double slope = (b - y0) / (a - x0);
        //perpendicular slope
        double slope1 = -1.0 / slope;
        double yint = y1 - slope1 * x1;
        //Resulting quadratice equation ax^2 + bx + c
        double a1 = 1 + slope1 * slope1;
        double b1 = 2.0 * slope1 * yint - 2.0 * x1 - 2.0 * y1 * slope1;
        double c1 = x1 * x1 + y1 * y1 + yint * yint - d / 2.0 * d / 2.0 - 2.0 * y1 * yint;
        // Simple root finding formula

        double size1 = (-b1 - Math.Sqrt(b1 * b1 - 4 * a1 * c1)) / (2 * a1);
        double size2 = (-b1 + Math.Sqrt(b1 * b1 - 4 * a1 * c1)) / (2 * a1);
        double yValue1 = slope1 * size1 + yint;
        double yValue2 = slope1 * size2 + yint;
        PointF[] adjustPoint = { new PointF((float)size1, (float)yValue1),
                           new PointF((float)size2, (float)yValue2) };

        return adjustPoint;
    }

    internal static RectangleF GetPointsBounds(PointF[] points)
    {
        float minX, maxX, minY, maxY, left, top, width, height;
        minX = 0; maxX = 0; minY = 0; maxY = 0;

        if (points.Length > 0)
        {
            minX = points[0].X;
            maxX = points[0].X;
            minY = points[0].Y;
            maxY = points[0].Y;
        }

        //get the left most, right most, top, bottom coordinate in points
        for (int i = 1; i < points.Length; i++)
        {
            if (points[i] != PointF.Empty)
            {
                if (points[i].X < minX)
                    minX = points[i].X;
                if (points[i].X > maxX)
                    maxX = points[i].X;
                if (points[i].Y < minY)
                    minY = points[i].Y;
                if (points[i].Y > maxY)
                    maxY = points[i].Y;
            }
        }

        left = (int)minX;
        top = (int)minY;
        width = (int)Math.Ceiling((double)(maxX - left));
        if (width == 0)
            width = 1;
        height = (int)Math.Ceiling((double)(maxY - top));
        if (height == 0)
            height = 1;

        return new RectangleF(left, top, width, height);
    }

    //<summary>
    //Removes null entries and converts the remaining points to an array
    //</summary>
    internal static PointF[] ToPointArray(ArrayList points)
    {
        for (int i = 0; i < points.Count; i++)
        {
            if (points[i] == null)
                points.RemoveAt(i--);
        }

        PointF[] pointfs = new PointF[points.Count];

        for (int i = 0; i < points.Count; i++)
        {
            pointfs[i] = (PointF)(points[i]);
        }

        return pointfs;
    }
}
