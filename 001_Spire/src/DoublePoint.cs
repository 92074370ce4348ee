/*
 * Immutable 2D point with double coordinates that refuses NaN when built. It offers exact
 * comparison, comparison within a small tolerance, subtraction that gives a DoubleVector, and
 * conversion to a float PointF for drawing.
 */
using System;
using System.Drawing;
internal partial struct DoublePoint
{
    private readonly double x;
    private readonly double y;
    public double X()
    {
        return this.x;
    }
    public double Y()
    {
        return this.y;
    }
    public DoublePoint(double x, double y)
    {
        // Only NaN is rejected; infinities are accepted.
        if (double.IsNaN(x) || double.IsNaN(y))
        {
            throw new ArgumentOutOfRangeException("");
        }
        this.x = x;
        this.y = y;
    }
    public bool IsNearlyEqual(DoublePoint other)
    {
        // Each axis is checked against a fixed 1E-06 tolerance, so (1, 2) and (1.0000005, 2) count
        // as nearly equal.
        return (Math.Abs(this.X() - other.X()) < 1E-06 && Math.Abs(this.Y() - other.Y()) < 1E-06);
    }
    public static DoubleVector Subtract(DoublePoint left, DoublePoint right)
    {
        return new DoubleVector(left.X() - right.X(), left.Y() - right.Y());
    }
    public static bool IsEqual(DoublePoint left, DoublePoint right)
    {
        // Because NaN cannot be stored, IsNotEqual is always the exact negation of this test.
        return (left.X() == right.X() && left.Y() == right.Y());
    }
    public static bool IsNotEqual(DoublePoint left, DoublePoint right)
    {
        return (left.X() != right.X() || left.Y() != right.Y());
    }
    public override string ToString()
    {
        return string.Format("", this.x, this.y);
    }
    internal PointF ToPointF()
    {
        // The cast to float can lose precision for large or finely detailed coordinates.
        return new PointF((float)this.x, (float)this.y);
    }
}
