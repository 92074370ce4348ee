/*
 * Converts a GDI+ GraphicsPath into a GradientBrush whose children are PathSegmentList objects.
 * GraphicsPathIterator walks each subpath, then each run of one point type within it. Every
 * coordinate is passed through converter.jxv before it is stored. A line run becomes one
 * CurveSegment holding flat x,y pairs, and a cubic run becomes one PathFigure per Bezier. A new
 * segment list is started only when the current one's __n1253e9373e781b7500266caa() returns true,
 * so several subpaths can end up in the same list.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


internal partial class PathConverter
{
    internal static GradientBrush ConvertPath(GraphicsPath path, ImageConverterBase converter)
    {
        GradientBrush result = new GradientBrush();
        PathSegmentList segments = new PathSegmentList();
        // The list starts with false here and gets true at the end of a run only when its subpath
        // is closed.
        segments.__n454f63ac30c8322997ef025e(false);
        ((ElementContainer) result).__n454f63ac30c8322997ef025e((ContentElement) segments);
        GraphicsPathIterator graphicsPathIterator = new GraphicsPathIterator(path);
        int startIndex;
        int endIndex;
        bool isClosed;
        while (graphicsPathIterator.NextSubpath(out startIndex, out endIndex, out isClosed) > 0)
        {
            if (segments.__n1253e9373e781b7500266caa())
            {
                segments = new PathSegmentList();
                segments.__n454f63ac30c8322997ef025e(false);
                ((ElementContainer) result).__n454f63ac30c8322997ef025e((ContentElement) segments);
            }
            byte pointType;
            int typeStart;
            int typeEnd;
            while (graphicsPathIterator.NextPathType(out pointType, out typeStart, out typeEnd) > 0)
            {
                // A list with no children yet takes the subpath's first point, startIndex, through
                // the PointF overload before its first run is added; later runs skip this step.
                if (((ElementContainer) segments).__n2ac878b0e2180616993b4b6a() == null || ((ElementContainer) segments).__n2ac878b0e2180616993b4b6a().Count == 0)
                {
                    segments.__n454f63ac30c8322997ef025e(new PointF(converter.jxv(path.PathPoints[startIndex].X), converter.jxv(path.PathPoints[startIndex].Y)));
                }
                if (pointType == (byte) PathPointType.Line)
                {
                    // Runs hold typeEnd - typeStart + 1 points: typeStart 4 and typeEnd 6 give 3
                    // points, so 6 floats in x,y order.
                    float[] coordinates = new float[(typeEnd - typeStart + 1) * 2];
                    int position = 0;
                    for (int pointIndex = typeStart; pointIndex <= typeEnd; pointIndex++)
                    {
                        coordinates[position++] = converter.jxv(path.PathPoints[pointIndex].X);
                        coordinates[position++] = converter.jxv(path.PathPoints[pointIndex].Y);
                    }
                    CurveSegment curve = new CurveSegment(coordinates);
                    ((ElementContainer) segments).__n454f63ac30c8322997ef025e((ContentElement) curve);
                }
                else if (pointType == (byte) PathPointType.Bezier3)
                {
                    // A cubic run must hold 3n + 1 points, because each curve after the first
                    // reuses the previous curve's end point as its start.
                    if ((typeEnd - typeStart) % 3 != 0)
                    {
                        throw new ApplicationException();
                    }
                    // With typeStart 0 and typeEnd 6, the loop builds curves from points 0..3 and
                    // 3..6 and then stops at pointIndex 6.
                    for (int pointIndex = typeStart; pointIndex < typeEnd; pointIndex += 3)
                    {
                        CubicBezier bezier = default(CubicBezier);
                        bezier.__ne7f6c011776e8db7cd330b54(new PointF(converter.jxv(path.PathPoints[pointIndex].X), converter.jxv(path.PathPoints[pointIndex].Y)));
                        bezier.__nef2d127de37b942baad06145(new PointF(converter.jxv(path.PathPoints[pointIndex + 1].X), converter.jxv(path.PathPoints[pointIndex + 1].Y)));
                        bezier.__n4b227777d4dd1fc61c6f884f(new PointF(converter.jxv(path.PathPoints[pointIndex + 2].X), converter.jxv(path.PathPoints[pointIndex + 2].Y)));
                        bezier.__n7902699be42c8a8e46fbbb45(new PointF(converter.jxv(path.PathPoints[pointIndex + 3].X), converter.jxv(path.PathPoints[pointIndex + 3].Y)));
                        PathFigure figure = new PathFigure();
                        figure.__n454f63ac30c8322997ef025e(bezier);
                        ((ElementContainer) segments).__n454f63ac30c8322997ef025e((ContentElement) figure);
                    }
                }
                else
                {
                    // Any run type other than line or cubic Bezier ends the conversion, and the
                    // message carries the type's numeric value.
                    throw new NotImplementedException(string.Concat("\0", pointType.ToString()));
                }
                // The flag belongs to the whole subpath, so a closed subpath with several runs
                // receives true once after each run.
                if (isClosed)
                {
                    segments.__n454f63ac30c8322997ef025e(true);
                }
            }
        }
        return result;
    }
    
    public PathConverter()
    {
    }
}
