/*
 * Builds a two-curve outline from one adjustment value: a cubic Bézier along the top edge that
 * dips downward, and one along the bottom edge that rises upward. BuildPath reads the frame size
 * from Host() on every call, so the path follows the current frame. Clone copies the adjustment
 * into a fresh instance, and ApplyLineWidth stores 18750 under a guide key.
 */
using System;

using literal = Spire.Presentation.Collections.TextLineFormatCollection;

class AdjustableShapeA : ShapeBase
{
    const string AdjustName = "adj";

    public override TextWarpKind Kind()
    {
        return TextWarpKind.Deflate;
    }

    public override ShapeNode3 Clone()
    {
        AdjustableShapeA copy;
        copy = new AdjustableShapeA();
        copy.Adjustments().SetValue(literal.GetString("", 0x10), this.Adjustments().GetValue(literal.GetString("", 0x10)));
        return copy;
    }

    public AdjustableShapeA() { }

    internal override GeometryPath BuildPath()
    {
        double adjust;
        double inset;
        double bulge;
        double bottomLimit;
        double topControlY;
        double bottomControlY;
        double firstControlX;
        double secondControlX;
        double width;
        double height;
        double origin;
        GeometryPath path;
        // The adjustment is pinned to 0..37500 and scaled against the shorter frame side. For
        // example, a 300x200 frame at 18750 gives inset 37.5 and bulge 50. Bulge is 4/3 of the
        // inset because a cubic whose two control points share one offset reaches three quarters
        // of that offset at its midpoint. So the top curve dips to y=37.5 and the bottom one rises
        // to y=162.5.
        adjust = GeometryMath2.Pin(0, this.Adjustments().GetValue(literal.GetString("", 5)), 37500);
        inset = GeometryMath2.MulDiv(adjust, Math.Min(Host().Frame().Height(), Host().Frame().Width()), 100000);
        bulge = GeometryMath2.MulDiv(inset, 4, 3);
        bottomLimit = GeometryMath2.AddSub(Host().Frame().Height(), 0, bulge);
        topControlY = GeometryMath2.AddSub(0, bulge, 0);
        bottomControlY = GeometryMath2.AddSub(0, bottomLimit, 0);
        firstControlX = GeometryMath2.AddSub(0, Host().Frame().Width() / 3, 0);
        secondControlX = GeometryMath2.AddSub(Host().Frame().Width(), 0, Host().Frame().Width() / 3);
        width = Host().Frame().Width();
        height = Host().Frame().Height();
        origin = 0;
        // Each NewFigure starts its own curve, so the top and bottom edges are never joined to
        // each other.
        path = new GeometryPath(width, height, PathFillMode.Normal, false, true);
        path.NewFigure();
        path.MoveTo(origin, origin);
        path.CubicTo(new Point2D(firstControlX, topControlY), new Point2D(secondControlX, topControlY), new Point2D(Host().Frame().Width(), origin));
        path.NewFigure();
        path.MoveTo(origin, Host().Frame().Height());
        path.CubicTo(new Point2D(firstControlX, bottomControlY), new Point2D(secondControlX, bottomControlY), new Point2D(Host().Frame().Width(), Host().Frame().Height()));
        return path;
    }

    protected override void ApplyLineWidth(GeometryMath2.GuideCollection guides)
    {
        guides.SetValue(literal.GetString("", 4), 18750);
    }
}
