/*
 * Describes two open cubic curves, and Kind reports TextDeflate. One runs along the top edge and
 * bows down; the other runs along the bottom edge and bows up. Clone copies only the "ANGLE"
 * adjust value into a new instance, and Create turns that value into the depth of both curves.
 */
using System;

internal class ShapePresetOne : GeometryBase
{
    public override ShapeKind2 Kind
    {
        get
        {
            return ShapeKind2.TextDeflate;
        }
    }

    public override ShapeModel Clone()
    {
        ShapePresetOne shapePresetOne = new ShapePresetOne();
        shapePresetOne.GetAdjustValues().SetValue("ANGLE", GetAdjustValues().GetValue("ANGLE"));
        return shapePresetOne;
    }

    public ShapePresetOne()
    {
    }

    internal override GeometryPath2 Create()
    {
        // Pinned to 0..37500, so each curve dips at most 37.5% of the shorter side.
        double num = GeometryFormulas.Pin(0.0, GetAdjustValues().GetValue("ANGLE"), 37500.0);
        double num2 = GeometryFormulas.MultiplyDivide(num, Math.Min(GetContext().GetViewport().GetHeight(), GetContext().GetViewport().GetWidth()), 100000.0);
        // Both control points share this y, and a cubic with that pattern reaches 3/4 of it at its
        // midpoint. The 4/3 factor therefore makes the curve's depth exactly num2. At 18750 on a
        // 300 x 100 viewport, num2 = 18.75, num3 = 25 and num4 = 75.
        double num3 = GeometryFormulas.MultiplyDivide(num2, 4.0, 3.0);
        double num4 = GeometryFormulas.AddSubtract(GetContext().GetViewport().GetHeight(), 0.0, num3);
        double num6 = GeometryFormulas.AddSubtract(0.0, num3, 0.0);
        double num7 = GeometryFormulas.AddSubtract(0.0, num4, 0.0);
        double x = GeometryFormulas.AddSubtract(0.0, GetContext().GetViewport().GetWidth() / 3.0, 0.0);
        double x2 = GeometryFormulas.AddSubtract(GetContext().GetViewport().GetWidth(), 0.0, GetContext().GetViewport().GetWidth() / 3.0);
        GeometryPath2 geometryPath = new GeometryPath2(GetContext().GetViewport().GetWidth(), GetContext().GetViewport().GetHeight(), LineStyle2.Normal, false, true);
        geometryPath.BeginFigure();
        geometryPath.MoveTo(0.0, 0.0);
        geometryPath.CubicBezierTo(new DoublePoint(x, num6), new DoublePoint(x2, num6), new DoublePoint(GetContext().GetViewport().GetWidth(), 0.0));
        geometryPath.BeginFigure();
        geometryPath.MoveTo(0.0, GetContext().GetViewport().GetHeight());
        geometryPath.CubicBezierTo(new DoublePoint(x, num7), new DoublePoint(x2, num7), new DoublePoint(GetContext().GetViewport().GetWidth(), GetContext().GetViewport().GetHeight()));
        return geometryPath;
    }

    protected override void InitializeAdjustValues(GuideBuilder guides)
    {
        guides.AddAdjust("ANGLE", 18750.0);
    }
}
