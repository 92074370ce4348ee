/// <summary>
/// Stores a quadratic curve as one control point and an end point. Evaluating it from a start point
/// raises it to a cubic Bézier and appends that to the outline. It returns the end point, which
/// becomes the start of the next segment.
/// </summary>
internal sealed class CurveSegment : PathSegment
{
    private Point2D control;
    private Point2D end;

    [System.Runtime.CompilerServices.SpecialName]
    public Point2D Control() { return control; }
    [System.Runtime.CompilerServices.SpecialName]
    public void Control(Point2D value) { control = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public Point2D End() { return end; }
    [System.Runtime.CompilerServices.SpecialName]
    public void End(Point2D value) { end = value; }
    public CurveSegment(Point2D control, Point2D end) {
        Control(control);
        End(end);
    }
    public override PathSegment CloneGuide() {
        return new CurveSegment(this.control, this.end);
    }
    internal override Point2D Evaluate(PathOutline outline, Point2D start) {
		double controlDx;
		double controlDy;
		double endDx;
		double endDy;
		double firstDx;
		double firstDy;
		double secondDx;
		double secondDy;
		Point2D firstControl;
		Point2D secondControl;

		controlDx = control.X() - start.X();
		controlDy = control.Y() - start.Y();
		endDx = end.X() - start.X();
		endDy = end.Y() - start.Y();
		// The first cubic control is start + 2/3(control − start). The second is that point +
		// 1/3(end − start), which equals end + 2/3(control − end). For example, start (0,0),
		// control (3,0) and end (3,3) give (2,0) and (3,1).
		firstDx = controlDx * 2d / 3d;
		firstDy = controlDy * 2d / 3d;
		secondDx = firstDx + endDx / 3d;
		secondDy = firstDy + endDy / 3d;
		firstControl = new Point2D(start.X() + firstDx, start.Y() + firstDy);
		secondControl = new Point2D(start.X() + secondDx, start.Y() + secondDy);
		outline.AddBezier(start.ToPointF(), firstControl.ToPointF(), secondControl.ToPointF(), end.ToPointF());
		// The end point is returned as given so that the caller can chain the next segment from
		// it.
		return end;
	}
}
