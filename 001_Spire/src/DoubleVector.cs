// DoubleVector: a 2D vector of doubles, the difference of two DoublePoints; the text-on-path layout moves a glyph
// point along a curve's tangent and normal with it. Written from its callers.
using System;

internal partial struct DoubleVector
{
    private readonly double x;
    private readonly double y;

    public DoubleVector(double x, double y)
    {
        this.x = x;
        this.y = y;
    }

    public double X()
    {
        return x;
    }

    public double Y()
    {
        return y;
    }

    // The vector turned by a quarter turn.
    public DoubleVector Perpendicular()
    {
        return new DoubleVector(-y, x);
    }

    // The vector of the same direction and length 1 (a zero vector stays zero).
    public static DoubleVector Normalize(DoubleVector vector)
    {
        double length = Math.Sqrt(vector.x * vector.x + vector.y * vector.y);
        return length == 0.0 ? vector : new DoubleVector(vector.x / length, vector.y / length);
    }

    public static DoubleVector Add(DoubleVector left, DoubleVector right)
    {
        return new DoubleVector(left.x + right.x, left.y + right.y);
    }

    public static DoubleVector Scale(DoubleVector vector, double factor)
    {
        return new DoubleVector(vector.x * factor, vector.y * factor);
    }

    // The point moved by the vector.
    public static DoublePoint Translate(DoublePoint point, DoubleVector offset)
    {
        return new DoublePoint(point.X() + offset.x, point.Y() + offset.y);
    }
}
