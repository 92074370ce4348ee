/*
 * Builds a trapezoid with its wide edge along the bottom of the viewport, and Kind reports
 * Trapezoid. GetCustomGeometry pins the "ANGLE" adjust value, seeded to 25000, against a limit
 * that depends on the aspect ratio. It insets both top corners by the same amount and derives a
 * text rectangle that grows with that inset.
 */
using System;

internal class ArrowPresetFour : PresetGeometry
{
    public override PresetShapeType Kind()
    {
            return PresetShapeType.Trapezoid;
    }

    public ArrowPresetFour(ShapeContext context)
        : base(context)
    {
    }

    public override PathBuilder2 GetCustomGeometry()
    {
        // This is the upper bound for the adjust value. At num, the inset num4 equals half the
        // width, so the top edge shrinks to a single point; for 200 x 100, num = 100000.
        double num = GeometryFormulas.MultiplyDivide(50000.0, GetContext().GetViewport().GetWidth(), Math.Min(GetContext().GetViewport().GetHeight(), GetContext().GetViewport().GetWidth()));
        double num2 = GeometryFormulas.Pin(0.0, GetAdjustValues().GetValue("ANGLE"), num);
        double num4 = GeometryFormulas.MultiplyDivide(Math.Min(GetContext().GetViewport().GetHeight(), GetContext().GetViewport().GetWidth()), num2, 100000.0);
        double num5 = GeometryFormulas.AddSubtract(GetContext().GetViewport().GetWidth(), 0.0, num4);
        // The text inset reaches a third of the width and height at the maximum. For 200 x 100 at
        // 25000: num4 = 25, num8 ≈ 16.67 and num9 ≈ 8.33.
        double num8 = GeometryFormulas.MultiplyDivide(GetContext().GetViewport().GetWidth() / 3.0, num2, num);
        double num9 = GeometryFormulas.MultiplyDivide(GetContext().GetViewport().GetHeight() / 3.0, num2, num);
        double x = GeometryFormulas.AddSubtract(GetContext().GetViewport().GetWidth(), 0.0, num8);
        PathBuilder2 customGeometry = new PathBuilder2(GetContext());
        customGeometry.AddPath(GetContext().GetViewport().GetWidth(), GetContext().GetViewport().GetHeight(), PathFillMode.Normal, false, true);
        customGeometry.MoveTo(0.0, GetContext().GetViewport().GetHeight());
        customGeometry.LineTo(num4, 0.0);
        customGeometry.LineTo(num5, 0.0);
        customGeometry.LineTo(GetContext().GetViewport().GetWidth(), GetContext().GetViewport().GetHeight());
        customGeometry.Close();
        customGeometry.SetTextRectangle(new ArcSegment3(num8, num9, x, GetContext().GetViewport().GetHeight()));
        return customGeometry;
    }

    protected override void InitializeAdjustValues(GuideBuilder guides)
    {
        guides.AddAdjust("ANGLE", 25000.0);
    }
}
