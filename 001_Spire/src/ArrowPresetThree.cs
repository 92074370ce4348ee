/// <summary>
/// Builds a triangle with its base along the bottom of the viewport and its apex on the top edge,
/// and Kind reports Triangle. The "ANGLE" adjust value is seeded to 50000 and pinned to 0..100000.
/// It sets the apex x as that fraction of the width, so at 50000 on a 200-wide viewport the apex is
/// at 100.
/// </summary>
internal class ArrowPresetThree : PresetGeometry
{
    public override PresetShapeType Kind()
    {
            return PresetShapeType.Triangle;
    }

    public ArrowPresetThree(ShapeContext context)
        : base(context)
    {
    }

    public override PathBuilder2 GetCustomGeometry()
    {
        double num = GeometryFormulas.Pin(0.0, GetAdjustValues().GetValue("ANGLE"), 100000.0);
        double num2 = GeometryFormulas.MultiplyDivide(GetContext().GetViewport().GetWidth(), num, 200000.0);
        double num3 = GeometryFormulas.MultiplyDivide(GetContext().GetViewport().GetWidth(), num, 100000.0);
        double x = GeometryFormulas.AddSubtract(num2, GetContext().GetViewport().GetWidth() / 2.0, 0.0);
        PathBuilder2 customGeometry = new PathBuilder2(GetContext());
        customGeometry.AddPath(GetContext().GetViewport().GetWidth(), GetContext().GetViewport().GetHeight(), PathFillMode.Normal, false, true);
        customGeometry.MoveTo(0.0, GetContext().GetViewport().GetHeight());
        customGeometry.LineTo(num3, 0.0);
        customGeometry.LineTo(GetContext().GetViewport().GetWidth(), GetContext().GetViewport().GetHeight());
        customGeometry.Close();
        // The text rectangle covers the lower half and is half the width, shifting with the apex.
        // At 50000 and width 200 it runs from x 50 to x 150.
        customGeometry.SetTextRectangle(new ArcSegment3(num2, GetContext().GetViewport().GetHeight() / 2.0, x, GetContext().GetViewport().GetHeight()));
        return customGeometry;
    }

    protected override void InitializeAdjustValues(GuideBuilder guides)
    {
        guides.AddAdjust("ANGLE", 50000.0);
    }
}
