/// <summary>
/// Builds a four-pointed star outline whose tips sit at the midpoints of the viewport's four edges,
/// and Kind reports FourPointStar. GetCustomGeometry reads the "ANGLE" adjust value, which
/// InitializeAdjustValues seeds to 12500. It derives four inner vertices from that value and traces
/// them with the tips as one closed eight-vertex path. The text area is the rectangle spanned by
/// the inner vertices.
/// </summary>
internal class ArrowPresetFive : PresetGeometry
{
    public override PresetShapeType Kind()
    {
            return PresetShapeType.FourPointStar;
    }

    public ArrowPresetFive(ShapeContext context)
        : base(context)
    {
    }

    public override PathBuilder2 GetCustomGeometry()
    {
        // Pinned to 0..50000, so num2 and num3 never exceed the half-width and half-height. At 0
        // the inner vertices collapse onto the center.
        double num = GeometryFormulas.Pin(0.0, GetAdjustValues().GetValue("ANGLE"), 50000.0);
        double num2 = GeometryFormulas.MultiplyDivide(GetContext().GetViewport().GetWidth() / 2.0, num, 50000.0);
        double num3 = GeometryFormulas.MultiplyDivide(GetContext().GetViewport().GetHeight() / 2.0, num, 50000.0);
        // 2700000 is 45 degrees in 60000ths of a degree, which puts the inner vertices on the
        // diagonals. For a 200 x 100 viewport at 12500, num2 = 25, num4 ≈ 17.68, num6 ≈ 82.32 and
        // num7 ≈ 117.68.
        double num4 = GeometryFormulas.Cosine(num2, 2700000.0);
        double num5 = GeometryFormulas.Sine(num3, 2700000.0);
        double num6 = GeometryFormulas.AddSubtract(GetContext().GetViewport().GetWidth() / 2.0, 0.0, num4);
        double num7 = GeometryFormulas.AddSubtract(GetContext().GetViewport().GetWidth() / 2.0, num4, 0.0);
        double num8 = GeometryFormulas.AddSubtract(GetContext().GetViewport().GetHeight() / 2.0, 0.0, num5);
        double num9 = GeometryFormulas.AddSubtract(GetContext().GetViewport().GetHeight() / 2.0, num5, 0.0);
        PathBuilder2 customGeometry = new PathBuilder2(GetContext());
        customGeometry.AddPath(GetContext().GetViewport().GetWidth(), GetContext().GetViewport().GetHeight(), PathFillMode.Normal, false, true);
        customGeometry.MoveTo(0.0, GetContext().GetViewport().GetHeight() / 2.0);
        customGeometry.LineTo(num6, num8);
        customGeometry.LineTo(GetContext().GetViewport().GetWidth() / 2.0, 0.0);
        customGeometry.LineTo(num7, num8);
        customGeometry.LineTo(GetContext().GetViewport().GetWidth(), GetContext().GetViewport().GetHeight() / 2.0);
        customGeometry.LineTo(num7, num9);
        customGeometry.LineTo(GetContext().GetViewport().GetWidth() / 2.0, GetContext().GetViewport().GetHeight());
        customGeometry.LineTo(num6, num9);
        customGeometry.Close();
        customGeometry.SetTextRectangle(new ArcSegment3(num6, num8, num7, num9));
        return customGeometry;
    }

    protected override void InitializeAdjustValues(GuideBuilder guides)
    {
        guides.AddAdjust("ANGLE", 12500.0);
    }
}
