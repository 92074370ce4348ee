/*
 * Converts a GDI+ GraphicsPath into a BitmapSurface of PathFigure2 objects, passing every
 * coordinate through canvas.jyq. A GraphicsPathIterator walks the path one subpath at a time and,
 * within each subpath, one run of same-typed points at a time. Line runs become one
 * FloatPathSegment and cubic Bézier runs become one CurveGroup per curve, appended to the current
 * figure.
 */
using System;
internal partial class PathConverter2
{
  internal static BitmapSurface ConvertPath(
    System.Drawing.Drawing2D.GraphicsPath path,
    GraphicsCanvasBase canvas)
  {
    BitmapSurface surface = new BitmapSurface();
    PathFigure2 figure = new PathFigure2();
    figure.__n454f63ac30c8322997ef025e(false);
    surface.__n454f63ac30c8322997ef025e(figure);
    System.Drawing.Drawing2D.GraphicsPathIterator gpi = new System.Drawing.Drawing2D.GraphicsPathIterator(path);
    int subpathStart;
    int subpathEnd;
    bool isClosed;
    while(gpi.NextSubpath(out subpathStart, out subpathEnd, out isClosed) > 0)
    {
      // A new figure is started for a later subpath only when the current one returns true here;
      // otherwise the subpath's runs go into the same figure.
      if(figure.__n1253e9373e781b7500266caa())
      {
        figure = new PathFigure2();
        figure.__n454f63ac30c8322997ef025e(false);
        surface.__n454f63ac30c8322997ef025e(figure);
      }
      byte paCh;
      int start;
      int end;
      while(gpi.NextPathType(out paCh, out start, out end) > 0)
      {
        // The subpath's first point is added as the figure's start point while the figure still
        // has no points.
        if(figure.__n2ac878b0e2180616993b4b6a() == null || figure.__n2ac878b0e2180616993b4b6a().Count == 0)
        {
          figure.__n454f63ac30c8322997ef025e(new System.Drawing.PointF(canvas.jyq(path.PathPoints[subpathStart].X), canvas.jyq(path.PathPoints[subpathStart].Y)));
        }
        // Type 1 is PathPointType.Line; the run is flattened to x,y pairs, so a run from 2 to 4
        // gives six floats.
        if(paCh == 1)
        {
          float[] pts = new float[(end-start+1)*2];
          int zz=0;
          for(int index=start;index<=end;++index)
          {
            pts[zz++] = canvas.jyq(path.PathPoints[index].X);
            pts[zz++] = canvas.jyq(path.PathPoints[index].Y);
          }
          FloatPathSegment segment = new FloatPathSegment(pts);
          figure.__n454f63ac30c8322997ef025e(segment);
        }
        else
        {
          if(paCh != 3)
          {
            throw new NotImplementedException("Type: "+paCh.ToString());
          }
          // A Bézier run starts at the point shared with the previous segment, so it spans a
          // multiple of 3; start 0, end 6 gives curves from points 0–3 and 3–6.
          if((end-start)%3 != 0)
            throw new ApplicationException();
          for(int index=start;index<end;)
          {
            BezierSegment bezier = new BezierSegment();
            bezier.__ne7f6c011776e8db7cd330b54(new System.Drawing.PointF(canvas.jyq(path.PathPoints[index].X), canvas.jyq(path.PathPoints[index].Y)));
            bezier.__nef2d127de37b942baad06145(new System.Drawing.PointF(canvas.jyq(path.PathPoints[index+1].X), canvas.jyq(path.PathPoints[index+1].Y)));
            bezier.__n4b227777d4dd1fc61c6f884f(new System.Drawing.PointF(canvas.jyq(path.PathPoints[index+2].X), canvas.jyq(path.PathPoints[index+2].Y)));
            bezier.__n7902699be42c8a8e46fbbb45(new System.Drawing.PointF(canvas.jyq(path.PathPoints[index+3].X), canvas.jyq(path.PathPoints[index+3].Y)));
            CurveGroup curve = new CurveGroup();
            curve.__n454f63ac30c8322997ef025e(bezier);
            figure.__n454f63ac30c8322997ef025e(curve);
            index+=3;
          }
        }
        // The closed flag is applied after every type run of a closed subpath.
        if(isClosed)
          figure.__n454f63ac30c8322997ef025e(true);
      }
    }
    return surface;
  }
}
