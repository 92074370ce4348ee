/*
 * Draws a vertical scroll, and Kind reports VerticalScroll, as three paths in one PathBuilder2.
 * The first is a filled body with its curl, the second a DarkenLess path that shades the curled
 * parts, and the third a path with fill mode None that retraces the outline and adds the curl
 * edges. All three depend on the curl size derived from the "ANGLE" adjust value, seeded to 12500.
 */
using System;

internal class ArrowPresetOne : PresetGeometry
{
    public override PresetShapeType Kind()
    {
            return PresetShapeType.VerticalScroll;
    }

    public ArrowPresetOne(ShapeContext context)
        : base(context)
    {
    }

    public override PathBuilder2 GetCustomGeometry()
    {
        // Pinned to 0..25000, so the curl size num2 is at most a quarter of the shorter side.
        double num = GeometryFormulas.Pin(0.0, GetAdjustValues().GetValue("ANGLE"), 25000.0);
        // This is the curl size; num3 and num4 are its half and quarter and serve as arc radii.
        // For a 100 x 200 viewport at 12500: num2 = 12.5, num3 = 6.25, num4 = 3.125, num6 = 25,
        // num7 = 87.5, num10 = 187.5 and num11 = 193.75.
        double num2 = GeometryFormulas.MultiplyDivide(Math.Min(GetContext().GetViewport().GetHeight(), GetContext().GetViewport().GetWidth()), num, 100000.0);
        double num3 = GeometryFormulas.MultiplyDivide(num2, 1.0, 2.0);
        double num4 = GeometryFormulas.MultiplyDivide(num2, 1.0, 4.0);
        double num5 = GeometryFormulas.AddSubtract(num2, num3, 0.0);
        double num6 = GeometryFormulas.AddSubtract(num2, num2, 0.0);
        double num7 = GeometryFormulas.AddSubtract(GetContext().GetViewport().GetWidth(), 0.0, num2);
        double num8 = GeometryFormulas.AddSubtract(GetContext().GetViewport().GetWidth(), 0.0, num3);
        double num10 = GeometryFormulas.AddSubtract(GetContext().GetViewport().GetHeight(), 0.0, num2);
        double num11 = GeometryFormulas.AddSubtract(GetContext().GetViewport().GetHeight(), 0.0, num3);
        PathBuilder2 customGeometry = new PathBuilder2(GetContext());
        customGeometry.AddPath(GetContext().GetViewport().GetWidth(), GetContext().GetViewport().GetHeight(), PathFillMode.Normal, false, false);
        customGeometry.MoveTo(num3, GetContext().GetViewport().GetHeight());
        // Arc angles are in 60000ths of a degree, so 5400000 is 90, 10800000 is 180 and 16200000
        // is 270. A negative swing turns the other way.
        customGeometry.ArcTo(num3, num3, 5400000.0, -5400000.0);
        customGeometry.LineTo(num3, num11);
        customGeometry.ArcTo(num4, num4, 5400000.0, -10800000.0);
        customGeometry.LineTo(num2, num10);
        customGeometry.LineTo(num2, num3);
        customGeometry.ArcTo(num3, num3, 10800000.0, 5400000.0);
        customGeometry.LineTo(num8, 0.0);
        customGeometry.ArcTo(num3, num3, 16200000.0, 10800000.0);
        customGeometry.LineTo(num7, num2);
        customGeometry.LineTo(num7, num11);
        customGeometry.ArcTo(num3, num3, 0.0, 5400000.0);
        customGeometry.Close();
        // This second closed figure in the filled path is the small curl near the top-left corner.
        // The DarkenLess path below draws it again so that it is shaded.
        customGeometry.MoveTo(num6, num3);
        customGeometry.ArcTo(num3, num3, 0.0, 5400000.0);
        customGeometry.ArcTo(num4, num4, 5400000.0, 10800000.0);
        customGeometry.Close();
        customGeometry.AddPath(GetContext().GetViewport().GetWidth(), GetContext().GetViewport().GetHeight(), PathFillMode.DarkenLess, false, false);
        customGeometry.MoveTo(num6, num3);
        customGeometry.ArcTo(num3, num3, 0.0, 5400000.0);
        customGeometry.ArcTo(num4, num4, 5400000.0, 10800000.0);
        customGeometry.Close();
        // The bottom-left curl appears only in the shading path.
        customGeometry.MoveTo(num2, num11);
        customGeometry.ArcTo(num3, num3, 0.0, 16200000.0);
        customGeometry.ArcTo(num4, num4, 16200000.0, 10800000.0);
        customGeometry.Close();
        // The outline path repeats the body edges without a fill, then adds subpaths for the curl
        // details.
        customGeometry.AddPath(GetContext().GetViewport().GetWidth(), GetContext().GetViewport().GetHeight(), PathFillMode.None, false, true);
        customGeometry.MoveTo(num2, num10);
        customGeometry.LineTo(num2, num3);
        customGeometry.ArcTo(num3, num3, 10800000.0, 5400000.0);
        customGeometry.LineTo(num8, 0.0);
        customGeometry.ArcTo(num3, num3, 16200000.0, 10800000.0);
        customGeometry.LineTo(num7, num2);
        customGeometry.LineTo(num7, num11);
        customGeometry.ArcTo(num3, num3, 0.0, 5400000.0);
        customGeometry.LineTo(num3, GetContext().GetViewport().GetHeight());
        customGeometry.ArcTo(num3, num3, 5400000.0, 10800000.0);
        customGeometry.Close();
        // These trailing subpaths are never closed, so under fill mode None they contribute only
        // lines.
        customGeometry.MoveTo(num5, 0.0);
        customGeometry.ArcTo(num3, num3, 16200000.0, 10800000.0);
        customGeometry.ArcTo(num4, num4, 5400000.0, 10800000.0);
        customGeometry.LineTo(num6, num3);
        customGeometry.MoveTo(num7, num2);
        customGeometry.LineTo(num5, num2);
        customGeometry.MoveTo(num3, num10);
        customGeometry.ArcTo(num4, num4, 16200000.0, 10800000.0);
        customGeometry.LineTo(num2, num11);
        customGeometry.MoveTo(num3, GetContext().GetViewport().GetHeight());
        customGeometry.ArcTo(num3, num3, 5400000.0, -5400000.0);
        customGeometry.LineTo(num2, num10);
        // The text sits inside the body between the curls, from (num2, num2) to (num7, num11).
        customGeometry.SetTextRectangle(new ArcSegment3(num2, num2, num7, num11));
        return customGeometry;
    }

    protected override void InitializeAdjustValues(GuideBuilder guides)
    {
        guides.AddAdjust("ANGLE", 12500.0);
    }
}
