/*
 * Holds an ordered list of 2D points with a fill mode and a closed flag, both fixed at
 * construction, and can compute the axis-aligned box around the points. Points are added one at a
 * time and can be read or replaced by index. Seal only sets a flag and trims spare capacity, so
 * Add and the indexer still change the list afterwards. Enumeration yields the points in insertion
 * order.
 */
using Spire.Presentation;
using System.Collections;
using System.Collections.Generic;

sealed class GeometryPath2 : IEnumerable<Point2D>
{
    readonly List<Point2D> points;
    readonly PathFillMode owner;
    readonly bool closed;
    bool isSealed;

    public Point2D this[int index]
    {
        get
        {
            return points[index];
        }
        set
        {
            points[index] = value;
        }
    }

    /// <summary>
    /// Paths made with this constructor are always closed.
    /// </summary>
    public GeometryPath2(PathFillMode owner) : this(owner, true) { }

    public GeometryPath2(PathFillMode owner, bool closed)
    {
        this.owner = owner;
        points = new List<Point2D>();
        isSealed = false;
        this.closed = closed;
    }

    public int Count()
    {
        return points.Count;
    }

    public bool IsSealed()
    {
        return isSealed;
    }

    public PathFillMode Owner()
    {
        return owner;
    }

    public bool IsClosed()
    {
        return closed;
    }

    public void Add(Point2D point)
    {
        points.Add(point);
    }

    public void Seal()
    {
        isSealed = true;
        points.TrimExcess();
    }

    /// <summary>
    /// Scans every point once and widens the running extremes. A single point yields a zero-size
    /// box at that point. An empty list returns the default Bounds2 rather than the inverted
    /// MaxValue/MinValue seeds.
    /// </summary>
    public Bounds2 ComputeBounds()
    {
        double minX;
        double maxX;
        double minY;
        double maxY;
        int count;
        int index;
        Point2D point;
        if (points.Count == 0)
        {
            return default(Bounds2);
        }
        minX = double.MaxValue;
        maxX = double.MinValue;
        minY = double.MaxValue;
        maxY = double.MinValue;
        count = points.Count;
        index = 0;
        while (index < count)
        {
            point = points[index];
            if (point.X() > maxX)
            {
                maxX = point.X();
            }
            if (point.Y() > maxY)
            {
                maxY = point.Y();
            }
            if (point.X() < minX)
            {
                minX = point.X();
            }
            if (point.Y() < minY)
            {
                minY = point.Y();
            }
            index = index + 1;
        }
        return new Bounds2(minX, minY, maxX, maxY);
    }

    public IEnumerator<Point2D> GetEnumerator()
    {
        return points.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return points.GetEnumerator();
    }
}
