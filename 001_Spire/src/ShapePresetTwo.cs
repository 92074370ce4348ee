/// <summary>
/// Builds two open cubic curves for the TextDeflateSlanted kind. The top curve runs from the
/// top-left corner to a point num2 below the top-right corner. The bottom curve runs between points
/// at height num7 and sags to the bottom edge. Clone copies only the "ANGLE" adjust value, seeded
/// to 45977, and Create scales every offset from it.
/// </summary>
internal class ShapePresetTwo : GeometryBase
{
    public override ShapeKind2 Kind
    {
        get
        {
            return ShapeKind2.TextDeflateSlanted;
        }
    }

    public override ShapeModel Clone()
    {
        ShapePresetTwo shapePresetTwo = new ShapePresetTwo();
        shapePresetTwo.GetAdjustValues().SetValue("ANGLE", GetAdjustValues().GetValue("ANGLE"));
        return shapePresetTwo;
    }

    public ShapePresetTwo()
    {
    }

    internal override GeometryPath2 Create()
    {
        // Pinned to 0..56338, then turned into num2 as a share of the viewport height.
        double num = GeometryFormulas.Pin(0.0, GetAdjustValues().GetValue("ANGLE"), 56338.0);
        double num2 = GeometryFormulas.MultiplyDivide(num, GetContext().GetViewport().GetHeight(), 100000.0);
        double num3 = GeometryFormulas.MultiplyDivide(num2, 3.0, 4.0);
        double num4 = GeometryFormulas.MultiplyDivide(num2, 5.0, 4.0);
        double num5 = GeometryFormulas.MultiplyDivide(num2, 3.0, 8.0);
        double num6 = GeometryFormulas.MultiplyDivide(num2, 1.0, 8.0);
        double num7 = GeometryFormulas.AddSubtract(GetContext().GetViewport().GetHeight(), 0.0, num5);
        // num8 lies num2/8 below the viewport. Since num7 = height − 3·num2/8, the bottom curve's
        // midpoint (num7 + 3·num8)/4 equals the height exactly, so the curve touches the bottom
        // edge for any adjust value.
        double num8 = GeometryFormulas.AddSubtract(num6, GetContext().GetViewport().GetHeight(), 0.0);
        double num9 = GeometryFormulas.AddSubtract(0.0, num2, 0.0);
        double num10 = GeometryFormulas.AddSubtract(0.0, num3, 0.0);
        double num11 = GeometryFormulas.AddSubtract(0.0, num4, 0.0);
        double num14 = GeometryFormulas.AddSubtract(0.0, num7, 0.0);
        double num15 = GeometryFormulas.AddSubtract(0.0, num8, 0.0);
        double x = GeometryFormulas.AddSubtract(0.0, GetContext().GetViewport().GetWidth() / 3.0, 0.0);
        double x2 = GeometryFormulas.AddSubtract(GetContext().GetViewport().GetWidth(), 0.0, GetContext().GetViewport().GetWidth() / 3.0);
        GeometryPath2 geometryPath = new GeometryPath2(GetContext().GetViewport().GetWidth(), GetContext().GetViewport().GetHeight(), LineStyle2.Normal, false, true);
        geometryPath.BeginFigure();
        geometryPath.MoveTo(0.0, 0.0);
        // Control points at 3/4 and 5/4 of num2 keep the top curve descending toward its end at
        // num2. For height 100 at 45977, num2 ≈ 45.98.
        geometryPath.CubicBezierTo(new DoublePoint(x, num10), new DoublePoint(x2, num11), new DoublePoint(GetContext().GetViewport().GetWidth(), num9));
        geometryPath.BeginFigure();
        geometryPath.MoveTo(0.0, num14);
        geometryPath.CubicBezierTo(new DoublePoint(x, num15), new DoublePoint(x2, num15), new DoublePoint(GetContext().GetViewport().GetWidth(), num14));
        return geometryPath;
    }

    protected override void InitializeAdjustValues(GuideBuilder guides)
    {
        guides.AddAdjust("ANGLE", 45977.0);
    }
}
