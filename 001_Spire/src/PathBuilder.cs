/*
 * Converts arrays of points and GDI+ path point types into a PathData figure that is added to the
 * builder. BuildPath walks the points, groups runs of equal type into segments and hands each
 * finished segment to AddSegment, which emits lines or Béziers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Drawing.Imaging;

internal class PathBuilder
{
    private PathBuilder()
    {
    }
    internal static void BuildPath(ref PathBuilder3 builder, PointF[] points, PathPointType[] types, bool closed)
    {
        PathData figure = new PathData();
        ((IElementCollection)builder).Add(figure);
        if (closed)
        {
            figure.SetClosed(closed);
            PointF[] closedPoints = new PointF[types.Length + 1];
            PathPointType[] closedTypes = new PathPointType[types.Length + 1];
            points.CopyTo(closedPoints, 0);
            closedPoints[types.Length] = points[0];
            types.CopyTo(closedTypes, 0);
            closedTypes[types.Length] = types[types.Length - 1];
            // Modifies the caller's array: the last type loses its flag bits, so Line|CloseSubpath
            // becomes Line and joins the run before it instead of splitting off another segment.
            // An empty types array throws here.
            types[types.Length - 1] = types[types.Length - 1] & PathPointType.PathTypeMask;
        }
        ArrayList segment = null;
        PathPointType segmentType = PathPointType.Start;
        for (int index = 0; index < points.Length; ++index)
        {
            if (types[index] == PathPointType.Start)
            {
                segment = new ArrayList();
            }
            // A change of full type, flags included, flushes the run and starts the next run with
            // the previous point so that segments join. For example, Start, Line, Line, Bezier,
            // Bezier, Bezier gives lines p0–p2, then Béziers p2–p5.
            if (segmentType != PathPointType.Start && segmentType != types[index])
            {
                PathBuilder.AddSegment(figure, segment, segmentType);
                segment = new ArrayList();
                if (index > 0)
                {
                    segment.Add(points[index - 1]);
                }
            }
            if (segment != null)
            {
                segment.Add(points[index]);
            }
            segmentType = types[index];
            if (index == points.Length - 1 && segment != null)
            {
                PathBuilder.AddSegment(figure, segment, segmentType);
            }
        }
    }
    private static void AddSegment(PathData figure, ArrayList segment, PathPointType type)
    {
        // Flag bits are dropped before dispatch; a lone Start run falls to the default case and
        // adds nothing.
        PathPointType pathType = type & PathPointType.PathTypeMask;
        switch (pathType)
        {
            case PathPointType.Line:
                figure.AddLines((PointF[])segment.ToArray(typeof(PointF)));
                break;
            case PathPointType.Bezier:
                figure.AddBeziers((PointF[])segment.ToArray(typeof(PointF)));
                break;
            default:
                break;
        }
    }
}
