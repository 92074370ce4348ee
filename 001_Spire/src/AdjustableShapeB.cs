/*
 * Builds a two-curve outline scaled by one adjustment times the frame height. The top curve runs
 * from the top-left corner down to a lower right end. The bottom curve has its ends raised above
 * the bottom edge and its middle sagging down onto it. Clone copies the adjustment into a new
 * instance, and ApplyLineWidth stores 45977 under a guide key.
 */
using literal = Spire.Presentation.Collections.TextLineFormatCollection;

class AdjustableShapeB : ShapeBase
{
    const string AdjustName = "adj";

    public override TextWarpKind Kind()
    {
        return TextWarpKind.CurveDown;
    }

    public override ShapeNode3 Clone()
    {
        AdjustableShapeB copy;
        copy = new AdjustableShapeB();
        copy.Adjustments().SetValue(literal.GetString("", 0x12), this.Adjustments().GetValue(literal.GetString("", 0x12)));
        return copy;
    }

    public AdjustableShapeB() { }
    internal override GeometryPath BuildPath()
    {
        double adjust;
        double inset;
        double threeQuarters;
        double fiveQuarters;
        double threeEighths;
        double oneEighth;
        double bottomBase;
        double bottomDip;
        double topEndY;
        double firstTopControlY;
        double secondTopControlY;
        double bottomEndY;
        double width;
        double height;
        double bottomControlY;
        double firstControlX;
        double secondControlX;
        GeometryPath path;
        // The adjustment is pinned to 0..56338 and multiplied by the height only, not by the
        // shorter side. For example, height 200 at 45977 gives an inset of about 91.95. The top
        // curve then ends at y≈91.95 on the right, with its controls at 0.75 and 1.25 times that.
        adjust = GeometryMath2.Pin(0, this.Adjustments().GetValue(literal.GetString("", 0)), 56338);
        inset = GeometryMath2.MulDiv(adjust, Host().Frame().Height(), 100000);
        threeQuarters = GeometryMath2.MulDiv(inset, 3, 4);
        fiveQuarters = GeometryMath2.MulDiv(inset, 5, 4);
        threeEighths = GeometryMath2.MulDiv(inset, 3, 8);
        oneEighth = GeometryMath2.MulDiv(inset, 1, 8);
        // The bottom endpoints sit 3/8 of the inset above the bottom edge, and both controls sit
        // 1/8 below it. The cubic's midpoint is 3/4 of the control height plus 1/4 of the end
        // height, so it lands exactly on the bottom edge of the frame.
        bottomBase = GeometryMath2.AddSub(Host().Frame().Height(), 0, threeEighths);
        bottomDip = GeometryMath2.AddSub(oneEighth, Host().Frame().Height(), 0);
        topEndY = GeometryMath2.AddSub(0, inset, 0);
        firstTopControlY = GeometryMath2.AddSub(0, threeQuarters, 0);
        secondTopControlY = GeometryMath2.AddSub(0, fiveQuarters, 0);
        bottomEndY = GeometryMath2.AddSub(0, bottomBase, 0);
        bottomControlY = GeometryMath2.AddSub(0, bottomDip, 0);
        firstControlX = GeometryMath2.AddSub(0, Host().Frame().Width() / 3, 0);
        width = Host().Frame().Width();
        height = Host().Frame().Height();
        secondControlX = GeometryMath2.AddSub(Host().Frame().Width(), 0, Host().Frame().Width() / 3);
        path = new GeometryPath(width, height, PathFillMode.Normal, false, true);
        path.NewFigure();
        path.MoveTo(0, 0);
        path.CubicTo(new Point2D(firstControlX, firstTopControlY), new Point2D(secondControlX, secondTopControlY), new Point2D(Host().Frame().Width(), topEndY));
        path.NewFigure();
        path.MoveTo(0, bottomEndY);
        path.CubicTo(new Point2D(firstControlX, bottomControlY), new Point2D(secondControlX, bottomControlY), new Point2D(Host().Frame().Width(), bottomEndY));
        return path;
    }

    protected override void ApplyLineWidth(GeometryMath2.GuideCollection guides)
    {
        guides.SetValue(literal.GetString("", 13), 45977);
    }
}
