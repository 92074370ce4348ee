/*
 * Converts a GDI+ GraphicsPath into a CompositeShape of PathBuilder figures, scaling every
 * coordinate through the renderer's ConvertUnits. A GraphicsPathIterator walks the path one
 * subpath at a time and, within each subpath, one run of equal point type at a time. Each
 * straight-line run becomes one DeferredAction of flat X,Y pairs, and each cubic Bezier becomes
 * its own SegmentContainer. A builder is replaced only after a closed subpath, so consecutive open
 * subpaths build up in the same builder.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class PathConverter2
{
    internal static CompositeShape ConvertPath(GraphicsPath path, GraphicsRendererBase renderer)
    {
        int subpathStart;
        int subpathEnd;
        bool isClosed;
        byte pathType;
        int typeStart;
        int typeEnd;

        CompositeShape shape = new CompositeShape();
        PathBuilder builder = new PathBuilder();
        builder.IsClosed = false;
        // The first builder is added before iterating, so even a path with no points yields a
        // shape holding one empty open builder.
        shape.Add(builder);
        GraphicsPathIterator iterator = new GraphicsPathIterator(path);

        while (iterator.NextSubpath(out subpathStart, out subpathEnd, out isClosed) > 0)
        {
            if (builder.IsClosed)
            {
                builder = new PathBuilder();
                builder.IsClosed = false;
                shape.Add(builder);
            }

            while (iterator.NextPathType(out pathType, out typeStart, out typeEnd) > 0)
            {
                // Only a builder with no elements gets a start point, taken from the first point
                // of the current subpath; an open subpath appended to a non-empty builder keeps
                // the earlier start point.
                if (builder.Elements == null || builder.Elements.Count == 0)
                {
                    builder.StartPoint = new PointF(
                        renderer.ConvertUnits(path.PathPoints[subpathStart].X),
                        renderer.ConvertUnits(path.PathPoints[subpathStart].Y));
                }

                // Type 1 is PathPointType.Line; every point of the run, first and last included,
                // is stored as X then Y, so a run from 4 to 6 gives six floats.
                if (pathType == 1)
                {
                    float[] points = new float[(typeEnd - typeStart + 1) * 2];
                    int index = 0;
                    for (int pointIndex = typeStart; pointIndex <= typeEnd; pointIndex++)
                    {
                        points[index++] = renderer.ConvertUnits(path.PathPoints[pointIndex].X);
                        points[index++] = renderer.ConvertUnits(path.PathPoints[pointIndex].Y);
                    }
                    DeferredAction lines = new DeferredAction(points);
                    builder.Add(lines);
                }
                else if (pathType == 3)
                {
                    // Type 3 is PathPointType.Bezier; each cubic needs three points after a shared
                    // start, so a run from 0 to 6 passes and a run from 0 to 5 throws.
                    if ((typeEnd - typeStart) % 3 != 0)
                    {
                        throw new ApplicationException();
                    }
                    // Consecutive curves share an endpoint: for a run from 0 to 6 the loop makes
                    // segments from points 0..3 and 3..6.
                    for (int pointIndex = typeStart; pointIndex < typeEnd; pointIndex += 3)
                    {
                        BezierSegment segment = default(BezierSegment);
                        segment.StartPoint = new PointF(
                            renderer.ConvertUnits(path.PathPoints[pointIndex].X),
                            renderer.ConvertUnits(path.PathPoints[pointIndex].Y));
                        segment.FirstControlPoint = new PointF(
                            renderer.ConvertUnits(path.PathPoints[pointIndex + 1].X),
                            renderer.ConvertUnits(path.PathPoints[pointIndex + 1].Y));
                        segment.SecondControlPoint = new PointF(
                            renderer.ConvertUnits(path.PathPoints[pointIndex + 2].X),
                            renderer.ConvertUnits(path.PathPoints[pointIndex + 2].Y));
                        segment.EndPoint = new PointF(
                            renderer.ConvertUnits(path.PathPoints[pointIndex + 3].X),
                            renderer.ConvertUnits(path.PathPoints[pointIndex + 3].Y));
                        SegmentContainer container = new SegmentContainer();
                        container.Add(segment);
                        builder.Add(container);
                    }
                }
                else
                {
                    // Any other point type throws, with the numeric type appended to the message.
                    throw new NotImplementedException(string.Concat(RecordTableEnumerator.DecodeText("*G0o14>>G>h@", 16), pathType.ToString()));
                }

                // Marking the builder closed makes the next subpath start a new builder.
                if (isClosed)
                {
                    builder.IsClosed = true;
                }
            }
        }

        return shape;
    }
}
