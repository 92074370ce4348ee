/*
 * Records a path as two parallel lists, one of points and one of point types, which AddPoint keeps
 * equal in length so that index i of each describes the same point.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathRecorder2
{
    private readonly ArrayList points;
    private readonly ArrayList pathTypes;
    private bool closed;

    internal PathRecorder2()
    {
        this.points = new ArrayList();
        this.pathTypes = new ArrayList();
    }

    /// <summary>
    /// The flag is only stored; nothing here adds a close marker to the recorded types.
    /// </summary>
    internal bool Closed
    {
        get
        {
            return this.closed;
        }
        set
        {
            this.closed = value;
        }
    }

    internal PathPointType[] GetPathTypes()
    {
        // Each call builds a new array from the list.
        return (PathPointType[]) this.pathTypes.ToArray(typeof(PathPointType));
    }

    internal PointF[] GetPoints()
    {
        return (PointF[]) this.points.ToArray(typeof(PointF));
    }

    internal void AddPoint(PointF point, PathPointType pointType)
    {
        this.points.Add(point);
        this.pathTypes.Add(pointType);
    }
}
