using System;
using System.Drawing;

// Point3D: a point or direction in 3-D space, used by the 3-D shape renderer (extrusion faces, normals, light
// directions). Its callers name the coordinates X, Y, Z or ujh, uji, ujj, the normalising step Normalize or ujn, the
// difference Subtract or ujl and the cross product Cross or ujk.
internal class Point3D
{
    internal Point3D(float x, float y, float z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    internal Point3D(PointF point)
        : this(point.X, point.Y, 0f)
    {
    }

    internal Point3D(PointF point, float depth)
        : this(point.X, point.Y, depth)
    {
    }

    internal float X { get; set; }
    internal float Y { get; set; }
    internal float Z { get; set; }

    internal float ujh { get => X; set => X = value; }
    internal float uji { get => Y; set => Y = value; }
    internal float ujj { get => Z; set => Z = value; }

    /// <summary>True when both points have the same coordinates.</summary>
    internal bool Coincides(Point3D other) => X == other.X && Y == other.Y && Z == other.Z;

    /// <summary>Scales the vector to length 1; a zero vector stays as it is.</summary>
    internal void Normalize()
    {
        float length = (float)Math.Sqrt(X * X + Y * Y + Z * Z);
        if (length > 0f)
        {
            X /= length;
            Y /= length;
            Z /= length;
        }
    }

    internal void ujn() => Normalize();

    internal static Point3D Add(Point3D a, Point3D b) => new Point3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

    internal static Point3D Subtract(Point3D a, Point3D b) => new Point3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

    internal static Point3D ujl(Point3D a, Point3D b) => Subtract(a, b);

    internal static float Dot(Point3D a, Point3D b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

    internal static Point3D Cross(Point3D a, Point3D b) =>
        new Point3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

    internal static Point3D ujk(Point3D a, Point3D b) => Cross(a, b);
}
