/*
 * Converts a GraphicsPath into a CompositeShape holding a single PathSegmentGroup, passing every X
 * and Y coordinate through mapper.idb. A GraphicsPathIterator walks the path: NextSubpath supplies
 * each subpath's first point, and NextPathType yields runs of same-type points. Line runs become
 * one FlatPointSegment, and Bezier runs become one BezierGroup per cubic curve. The group's
 * __nd6d824abba4afde81129c71d overloads are called in a set order: with false once, with a PointF
 * at each subpath start, and with true before a new start once segments exist and again at the
 * end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
internal partial class PathConverter
{
    internal static CompositeShape ConvertPath(GraphicsPath value, IScaleMapper mapper)
    {
        CompositeShape shape = new CompositeShape();
        PathSegmentGroup group = new PathSegmentGroup();
        group.__nd6d824abba4afde81129c71d(false);
        ((IShapeContainer)shape).__n29db0c6782dbd5000559ef4d(group);
        GraphicsPathIterator iterator = new GraphicsPathIterator(value);
        int startInd;
        int endInd;
        bool isClosed;
        // The first subpath is consumed here only when the group's container reports null, so that
        // its first point reaches the group before any segment does.
        if (((IShapeContainer)group).__nf6e0a1e2ac41945a9aa7ff8a() == null)
        {
            iterator.NextSubpath(out startInd, out endInd, out isClosed);
            group.__nd6d824abba4afde81129c71d(new PointF(mapper.idb(value.PathPoints[startInd].X),
                mapper.idb(value.PathPoints[startInd].Y)));
        }
        byte type;
        int startIndex, endIndex;
        while (iterator.NextPathType(out type, out startIndex, out endIndex) > 0)
        {
            switch (type)
            {
                case (byte)GraphicsPathPointType.Start:
                    // The call with true happens only if segments have already been added since
                    // the group was created, so an empty group gets no such call before its start
                    // point.
                    if (((IShapeContainer)group).__nf6e0a1e2ac41945a9aa7ff8a().Count != 0)
                    {
                        group.__nd6d824abba4afde81129c71d(true);
                    }
                    iterator.NextSubpath(out startInd, out endInd, out isClosed);
                    group.__nd6d824abba4afde81129c71d(new PointF(mapper.idb(value.PathPoints[startInd].X),
                        mapper.idb(value.PathPoints[startInd].Y)));
                    break;
                case (byte)GraphicsPathPointType.Line:
                    // Two floats per point, X then Y: a run from index 2 to 4 holds three points
                    // and yields six floats.
                    float[] points = new float[(endIndex - startIndex + 1) * 2];
                    int count = 0;
                    for (int i1 = startIndex; i1 <= endIndex; ++i1)
                    {
                        points[count++] = mapper.idb(value.PathPoints[i1].X);
                        points[count++] = mapper.idb(value.PathPoints[i1].Y);
                    }
                    FlatPointSegment segment = new FlatPointSegment(points);
                    ((IShapeContainer)group).__n29db0c6782dbd5000559ef4d(segment);
                    break;
                case (byte)GraphicsPathPointType.Bezier:
                    // Consecutive cubics share an endpoint, so a run must span a multiple of three
                    // indices. A run from 0 to 6 gives two curves, using points 0 to 3 and 3 to 6,
                    // while a run from 0 to 4 throws ApplicationException.
                    if ((endIndex - startIndex) % 3 != 0)
                    {
                        throw new ApplicationException();
                    }
                    for (int i1 = startIndex; i1 < endIndex; i1 += 3)
                    {
                        CubicBezier bezier = new CubicBezier();
                        bezier.__nef2d127de37b942baad06145(new PointF(mapper.idb(value.PathPoints[i1].X),
                            mapper.idb(value.PathPoints[i1].Y)));
                        bezier.__n7902699be42c8a8e46fbbb45(new PointF(mapper.idb(value.PathPoints[i1 + 1].X),
                            mapper.idb(value.PathPoints[i1 + 1].Y)));
                        bezier.__ne7f6c011776e8db7cd330b54(new PointF(mapper.idb(value.PathPoints[i1 + 2].X),
                            mapper.idb(value.PathPoints[i1 + 2].Y)));
                        bezier.__n4b227777d4dd1fc61c6f884f(new PointF(mapper.idb(value.PathPoints[i1 + 3].X),
                            mapper.idb(value.PathPoints[i1 + 3].Y)));
                        // Each curve is wrapped in its own BezierGroup before being added to the
                        // group.
                        BezierGroup bezierGroup = new BezierGroup();
                        bezierGroup.__nd6d824abba4afde81129c71d(bezier);
                        ((IShapeContainer)group).__n29db0c6782dbd5000559ef4d(bezierGroup);
                    }
                    break;
                default:
                    throw new NotImplementedException("Invalid path point type " + type);
            }
        }
        // Covers the last subpath, which no later Start entry would reach.
        if (((IShapeContainer)group).__nf6e0a1e2ac41945a9aa7ff8a().Count != 0)
        {
            group.__nd6d824abba4afde81129c71d(true);
        }
        return shape;
    }
}
