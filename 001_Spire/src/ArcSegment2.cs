/*
 * Holds an arc's start and sweep angles with layout and image rectangles, and finds the angle of
 * the arc's gradient ray. RayAngle computes that angle once, on first read, through GetCenterAngle
 * over the image bounds. GetCenterAngle either halves the sweep for a near-square rectangle or
 * weighs the sweep by triangle areas that GetPathLengths samples in small steps. NormalizeAngle
 * brings every result into the range 0 to 360 degrees.
 */
using System;
using System.Drawing;

internal class ArcSegment2
{
    private readonly double startAngle;
    private readonly double sweepAngle;
    //Bounds of layout
    internal RectangleF layoutBounds;
    private bool position;
    //bounds of image
    private RectangleF imageBounds;
    //Reflect button equal this value
    private bool reflect;
    //Angle of ray
    private double rayAngle = double.NaN;

    internal ArcSegment2(RectangleF layout, RectangleF image, double angle, double sweep, bool positioned)
    {
        layoutBounds = layout;
        imageBounds = image;
        startAngle = angle;
        sweepAngle = sweep;
        position = positioned;
    }

    internal float ReflectionRayLength
    {
        get { return 7.5f; }
    }

    internal bool Reflect
    {
        get { return reflect; }
        set { reflect = value; }
    }

    internal RectangleF Layout
    {
        get { return layoutBounds; }
    }

    internal double StartAngle
    {
        get { return startAngle; }
    }

    internal double SweepAngle
    {
        get { return sweepAngle; }
    }

    /// <summary>
    /// The remainder keeps the sign, so a negative input gets 360 added: -30 gives 330, 725 gives
    /// 5, and -725 gives -5 and then 355. Exactly 360 is returned unchanged.
    /// </summary>
    public static double NormalizeAngle(double degree)
    {
        if (Math.Abs(degree) > 360)
            degree %= 360;
        if (degree < 0)
            degree += 360;
        return degree;
    }

    // See MS specification item "§ 20.1.8.49 ray (Gradient Fill Ray Direction)"
    /// <summary>
    /// For calculation stabilization this function calculates the gradient path
    /// length in regular intervals
    /// </summary>
    /// <param name="pAngle"></param>
    /// <param name="pLength"></param>
    /// <returns>Path length of gradient</returns>
    internal static double[] GetPathLengths(double pAngle, double pLength, RectangleF layout)
    {
        // The result is a single zero entry when FloatHelper accepts the length.
        if (FloatHelper.IsEqual(pLength))
            return new double[1];

        double intervall;
        int steps;
        // Short sweeps are always split into 10 equal parts. A sweep of 4 gives 0.4-degree steps,
        // while a sweep of 25.3 gives 26 steps of one degree.
        if (pLength < 10)
        {
            intervall = pLength / 10;
            steps = 10;
        }
        else
        {
            intervall = 1;
            steps = (int)Math.Ceiling(pLength);
        }

        var result = new double[steps];
        var deg = pAngle;
        var i = 0;
        while (i < steps)
        {
            var sampler = new ArcPointSampler(layout, deg, intervall);
            var x = sampler.GetStartPoint();
            var complete = sampler.GetApexPoint();
            var last = sampler.GetEndPoint();
            // a, b and c are the side lengths of the triangle formed by the sampler's start, apex
            // and end points. Heron's formula turns them into that triangle's area.
            var a = Math.Sqrt(Math.Pow(complete.X - x.X, 2) + Math.Pow(complete.Y - x.Y, 2));
            var b = Math.Sqrt(Math.Pow(complete.X - last.X, 2) + Math.Pow(complete.Y - last.Y, 2));
            var c = Math.Sqrt(Math.Pow(last.X - x.X, 2) + Math.Pow(last.Y - x.Y, 2));
            var s = (a + b + c) / 2;
            result[i] = Math.Sqrt(s * (s - a) * (s - b) * (s - c));
            deg += intervall;
            i++;
        }
        return result;
    }

    /// <summary>
    /// Finds the angle at which half of the gradient path length is reached
    /// </summary>
    /// <param name="angle"></param>
    /// <param name="length"></param>
    /// <param name="layout"></param>
    /// <returns>Angle of the gradient ray</returns>
    internal static double GetCenterAngle(double angle, double length, RectangleF layout)
    {
        // With width and height within a tolerance of 1, the midpoint of the sweep is used: a
        // start of 30 and a sweep of 60 give 60.
        if (FloatHelper.IsEqual(layout.Width, layout.Height, 1))
            return NormalizeAngle(angle + length / 2);

        var lengths = GetPathLengths(angle, length, layout);
        double sum = 0, half = 0;

        for (var j = 0; j < lengths.Length; j++)
            half += lengths[j];

        half = half / 2;
        sum = 0;
        var i = 0;
        // Stops at the first sample where the running total reaches half the total area.
        for (i = 0; i < lengths.Length; i++)
        {
            sum += lengths[i];
            if (sum >= half)
                break;
        }

        // For 4 equal areas, the index stops at 1, so the offset is 2 × length/4, which is half
        // the sweep.
        var offset = (i + 1) * (length / lengths.Length);
        return NormalizeAngle(angle + offset);
    }

    internal double RayAngle
    {
        get
        {
            // Uses imageBounds rather than layoutBounds.
            if (double.IsNaN(rayAngle))
                rayAngle = GetCenterAngle(startAngle, sweepAngle, imageBounds);
            return rayAngle;
        }
    }

    internal bool Position
    {
        get { return position; }
    }
}
