/*
 * Builds an upward arrow standing on a rectangular box, and Kind reports UpArrowCallout. The head
 * starts at the top center, a narrower shaft runs down from it, and the box fills the bottom of
 * the viewport and holds the text. GetCustomGeometry pins each dimension against limits derived
 * from the others so the parts fit together. It then traces one closed eleven-vertex outline.
 */
using System;

internal class ArrowPresetTwo : PresetGeometry
{
    public override PresetShapeType Kind()
    {
            return PresetShapeType.UpArrowCallout;
    }

    public ArrowPresetTwo(ShapeContext context)
        : base(context)
    {
    }

    public override PathBuilder2 GetCustomGeometry()
    {
        double num = GeometryFormulas.MultiplyDivide(50000.0, GetContext().GetViewport().GetWidth(), Math.Min(GetContext().GetViewport().GetHeight(), GetContext().GetViewport().GetWidth()));
        double num2 = GeometryFormulas.Pin(0.0, GetAdjustValues().GetValue("ANGLE"), num);
        // num4 is pinned to 0..2·num2, which keeps the shaft half-width num11 no larger than the
        // head half-width num10.
        double num3 = GeometryFormulas.MultiplyDivide(num2, 2.0, 1.0);
        double num4 = GeometryFormulas.Pin(0.0, GetAdjustValues().GetValue("ANGLE"), num3);
        // num5 caps the head length num16 at the full viewport height.
        double num5 = GeometryFormulas.MultiplyDivide(100000.0, GetContext().GetViewport().GetHeight(), Math.Min(GetContext().GetViewport().GetHeight(), GetContext().GetViewport().GetWidth()));
        double num6 = GeometryFormulas.Pin(0.0, GetAdjustValues().GetValue("ANGLE"), num5);
        double num7 = GeometryFormulas.MultiplyDivide(num6, Math.Min(GetContext().GetViewport().GetHeight(), GetContext().GetViewport().GetWidth()), GetContext().GetViewport().GetHeight());
        // This limits the box height so that the head length num16 plus the box height num17 never
        // exceeds the viewport height. That leaves num18 − num16 ≥ 0 for the shaft.
        double num8 = GeometryFormulas.AddSubtract(100000.0, 0.0, num7);
        double num9 = GeometryFormulas.Pin(0.0, GetAdjustValues().GetValue("ANGLE"), num8);
        // Example with ANGLE at 25000 on a 100 x 200 viewport: num10 = 25 and num11 = 12.5, so the
        // x positions are 25, 37.5, 62.5 and 75. num16 = 25 and num17 = 50, which puts the box top
        // num18 at 150.
        double num10 = GeometryFormulas.MultiplyDivide(Math.Min(GetContext().GetViewport().GetHeight(), GetContext().GetViewport().GetWidth()), num2, 100000.0);
        double num11 = GeometryFormulas.MultiplyDivide(Math.Min(GetContext().GetViewport().GetHeight(), GetContext().GetViewport().GetWidth()), num4, 200000.0);
        double num12 = GeometryFormulas.AddSubtract(GetContext().GetViewport().GetWidth() / 2.0, 0.0, num10);
        double num13 = GeometryFormulas.AddSubtract(GetContext().GetViewport().GetWidth() / 2.0, 0.0, num11);
        double num14 = GeometryFormulas.AddSubtract(GetContext().GetViewport().GetWidth() / 2.0, num11, 0.0);
        double num15 = GeometryFormulas.AddSubtract(GetContext().GetViewport().GetWidth() / 2.0, num10, 0.0);
        double num16 = GeometryFormulas.MultiplyDivide(Math.Min(GetContext().GetViewport().GetHeight(), GetContext().GetViewport().GetWidth()), num6, 100000.0);
        double num17 = GeometryFormulas.MultiplyDivide(GetContext().GetViewport().GetHeight(), num9, 100000.0);
        double num18 = GeometryFormulas.AddSubtract(GetContext().GetViewport().GetHeight(), 0.0, num17);
        PathBuilder2 customGeometry = new PathBuilder2(GetContext());
        customGeometry.AddPath(GetContext().GetViewport().GetWidth(), GetContext().GetViewport().GetHeight(), PathFillMode.Normal, false, true);
        customGeometry.MoveTo(0.0, num18);
        customGeometry.LineTo(num13, num18);
        customGeometry.LineTo(num13, num16);
        customGeometry.LineTo(num12, num16);
        customGeometry.LineTo(GetContext().GetViewport().GetWidth() / 2.0, 0.0);
        customGeometry.LineTo(num15, num16);
        customGeometry.LineTo(num14, num16);
        customGeometry.LineTo(num14, num18);
        customGeometry.LineTo(GetContext().GetViewport().GetWidth(), num18);
        customGeometry.LineTo(GetContext().GetViewport().GetWidth(), GetContext().GetViewport().GetHeight());
        customGeometry.LineTo(0.0, GetContext().GetViewport().GetHeight());
        customGeometry.Close();
        // The text area is the box itself, spanning the full width from the box top num18 down to
        // the bottom edge.
        customGeometry.SetTextRectangle(new ArcSegment3(0.0, num18, GetContext().GetViewport().GetWidth(), GetContext().GetViewport().GetHeight()));
        return customGeometry;
    }

    protected override void InitializeAdjustValues(GuideBuilder guides)
    {
        guides.AddAdjust("ANGLE", 25000.0);
        guides.AddAdjust("ANGLE", 25000.0);
        guides.AddAdjust("ANGLE", 25000.0);
        guides.AddAdjust("ANGLE", 64977.0);
    }
}
