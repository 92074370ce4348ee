/*
 * Replays path commands into a PathOutline, keeping the last end point because the outline's
 * AddLine and AddBezier take an explicit start point.
 */
using System.Drawing;

internal sealed class PathWriter : IPathSink
{
    public PathWriter(PathOutline outline)
    {
        this.pathWriter = outline;
    }

    public void MoveTo(IPointReader point)
    {
        // Closing the figure first makes each move begin a new figure; the current point starts at
        // (0,0), so a LineTo before any MoveTo begins at the origin.
        this.pathWriter.CloseFigure();
        this.currentPoint.X = (float)point.GetX();
        this.currentPoint.Y = (float)point.GetY();
    }

    public void LineTo(IPointPairReader point)
    {
        // Coordinates pass through float, so they keep only single precision when widened back to
        // double.
        float num = (float)point.GetX();
        float num2 = (float)point.GetY();
        this.pathWriter.AddLine((double)this.currentPoint.X, (double)this.currentPoint.Y, (double)num, (double)num2);
        this.currentPoint.X = num;
        this.currentPoint.Y = num2;
    }

    public void CurveTo(ICurveReader curve)
    {
        float num = (float)curve.GetX();
        float num2 = (float)curve.GetY();
        this.pathWriter.AddBezier((double)this.currentPoint.X, (double)this.currentPoint.Y, (double)(float)curve.GetControlX1(), (double)(float)curve.GetControlY1(), (double)(float)curve.GetControlX2(), (double)(float)curve.GetControlY2(), (double)num, (double)num2);
        this.currentPoint.X = num;
        this.currentPoint.Y = num2;
    }

    public void ClosePath()
    {
        this.pathWriter.CloseFigure();
    }

    private PathOutline pathWriter;

    private PointF currentPoint;
}
