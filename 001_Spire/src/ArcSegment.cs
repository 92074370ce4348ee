/*
 * Describes a circular arc by center, radius, start and end angles in degrees and a direction,
 * either from given values or derived from a BoundsRect and a signed width. The derived form
 * places the center on one of two candidates offset from line.aouj() along line.aoul().aqmy(),
 * orders and trims the end angles by swing lengths, and passes them through GeometryHelper.bcam.
 */
using System;

internal struct ArcSegment
{
    private double centerX;
    private double centerY;
    private double radius;
    private double startAngle;
    private double endAngle;
    private bool clockwise;

    /// <summary>
    /// Left and top of the square bounding the whole circle, not only the arc.
    /// </summary>
    public double MinX => centerX - radius;

    public double MinY => centerY - radius;

    public double CenterX => centerX;

    public double CenterY => centerY;

    public double Radius => radius;

    public double Diameter => radius * 2;

    public double StartAngle => startAngle;

    public double EndAngle => endAngle;

    public bool Clockwise => clockwise;

    public ArcSegment(
        double x, double y,
        double radius,
        double startAngle, 
        double endAngle,
        bool clockwise)
    {
        this.centerX = x;
        this.centerY = y;
        this.radius = radius;
        this.startAngle = startAngle;
        this.endAngle = endAngle;
        this.clockwise = clockwise;
    }

    public ArcSegment(double width, BoundsRect line, double maxSwingAngle, double minSwingAngle, bool start, ItemRect point)
    {
        LayoutSize lineOffset;

        lineOffset = line.aoul().aqmy();

        // A width smaller in magnitude than line.aoum() becomes the positive line.aoum(), so the
        // arc then counts as counterclockwise.
        if (Math.Abs(width) < line.aoum())
            width = line.aoum();

        double semiWidth = Math.Abs(width / 2);

        // Center offset from line.aouj(): width 10 and aoum 6 give sqrt(25 - 9) = 4, and a clamped
        // width gives 0.
        double d = Math.Sqrt(Math.Pow(semiWidth, 2) - Math.Pow(line.aoum() / 2, 2));

        ItemRect pointStart = new ItemRect(line.aouj().afhx() - lineOffset.aqmw() * d, line.aouj().afhy() - lineOffset.aqmx() * d);
        ItemRect pointEnd = new ItemRect(line.aouj().afhx() + lineOffset.aqmw() * d, line.aouj().afhy() + lineOffset.aqmx() * d);

        // Keeps whichever candidate GeometryHelper.bcak scores lower against point.
        ItemRect point1 = GeometryHelper.bcak(pointStart, point) < GeometryHelper.bcak(pointEnd, point) ? pointStart : pointEnd;

        double maxDegree = ToDegrees(maxSwingAngle, semiWidth);
        double minDegree = ToDegrees(minSwingAngle, semiWidth);

        double startDegree = new BoundsRect(point1.afhx(), point1.afhy(), line.aoud(), line.aoue()).aouo();
        double endDegree = new BoundsRect(point1.afhx(), point1.afhy(), line.aouf(), line.aoug()).aouo();

        this.clockwise = width < 0;

        // After the swap the sweep from start to end is at least 180 for a start arc and at most
        // 180 otherwise; both ends are then pulled inward by the swing angles.
        if (start)
        {
            if (AngleBetween(startDegree, endDegree) < 180)
                Swap(ref startDegree, ref endDegree);

            startDegree += this.clockwise ? maxDegree : minDegree;
            endDegree += this.clockwise ? -minDegree : -maxDegree;
        }
        else
        {
            if (AngleBetween(startDegree, endDegree) > 180)
                Swap(ref startDegree, ref endDegree);

            startDegree += this.clockwise ? minDegree : maxDegree;
            endDegree += this.clockwise ? -maxDegree : -minDegree;
        }

        // The trims used the width-based direction; start arcs flip it afterwards.
        this.clockwise ^= start;
        this.centerX = point1.afhx();
        this.centerY = point1.afhy();
        this.radius = semiWidth;
        this.startAngle = GeometryHelper.bcam(startDegree);
        this.endAngle = GeometryHelper.bcam(endDegree);
    }

    /// <summary>
    /// Sweep from start to end wrapping past 360: start 350, end 10 gives 20.
    /// </summary>
    private static double AngleBetween(double start, double end) =>
        start <= end ? end - start : end + 360 - start;

    private static void Swap(ref double start, ref double end)
    {
        double temp = start;
        start = end;
        end = temp;
    }

    /// <summary>
    /// Arc length to degrees: length 5π at semiWidth 5 gives 180.
    /// </summary>
    private static double ToDegrees(double length, double semiWidth) =>
        180 * length / (Math.PI * semiWidth);

    public ArcSegment WithRadius(double height) =>
        new ArcSegment(centerX, centerY, height, startAngle, endAngle, clockwise);

    /// <summary>
    /// Uses this arc's radius as the circle for the given length.
    /// </summary>
    public double ToDegrees(double height) => ToDegrees(height, radius);
}
