/*
 * Builds a plus sign from two bars centered in the bounds, and reports its kind as MathPlus.
 */
using System;
/// <summary>
/// The arm span is fixed at 73490/100000 of each dimension, and the one adjustment sets bar
/// thickness relative to the shorter side. The twelve vertices run clockwise and the path ends with
/// an ArcSegment3 over the horizontal bar.
/// </summary>
internal class StarShape : PresetGeometry
{
    public override PathBuilder2 BuildPath()
    {
        double adjust, halfWidth, halfHeight, halfThickness, left, innerLeft, innerRight, right, top, innerTop, innerBottom, bottom;
        PathBuilder2 path;
        // Thickness is pinned to 0..73490, the same fraction as the arm span, so on square bounds
        // the bar is never thicker than the plus is wide.
        adjust = GeometryFormulas.Pin(0d, this.Adjustments().Value(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 4)), 73490d);
        // Dividing by 200000 gives half-extents. For 200 × 200 bounds with the default 23520:
        // halfWidth = halfHeight = 73.49 and halfThickness = 23.52.
        halfWidth = GeometryFormulas.MulDiv(Context().Bounds().Width(), 73490d, 200000d);
        halfHeight = GeometryFormulas.MulDiv(Context().Bounds().Height(), 73490d, 200000d);
        halfThickness = GeometryFormulas.MulDiv(System.Math.Min(Context().Bounds().Height(), Context().Bounds().Width()), adjust, 200000d);
        // With those numbers, left = 26.51, innerLeft = 76.48, innerRight = 123.52 and right =
        // 173.49, and the same values apply on the vertical axis.
        left = GeometryFormulas.AddSub(Context().Bounds().Width() / 2d, 0d, halfWidth);
        innerLeft = GeometryFormulas.AddSub(Context().Bounds().Width() / 2d, 0d, halfThickness);
        innerRight = GeometryFormulas.AddSub(Context().Bounds().Width() / 2d, halfThickness, 0d);
        right = GeometryFormulas.AddSub(Context().Bounds().Width() / 2d, halfWidth, 0d);
        top = GeometryFormulas.AddSub(Context().Bounds().Height() / 2d, 0d, halfHeight);
        innerTop = GeometryFormulas.AddSub(Context().Bounds().Height() / 2d, 0d, halfThickness);
        innerBottom = GeometryFormulas.AddSub(Context().Bounds().Height() / 2d, halfThickness, 0d);
        bottom = GeometryFormulas.AddSub(Context().Bounds().Height() / 2d, halfHeight, 0d);
        path = new PathBuilder2(Context());
        path.Add(Context().Bounds().Width(), Context().Bounds().Height(), PathFillMode.Normal, false, true);
        // The outline starts at the left end of the upper edge of the horizontal bar and turns at
        // each of the twelve corners of the plus.
        path.MoveTo(left, innerTop);
        path.Add(innerLeft, innerTop);
        path.Add(innerLeft, top);
        path.Add(innerRight, top);
        path.Add(innerRight, innerTop);
        path.Add(right, innerTop);
        path.Add(right, innerBottom);
        path.Add(innerRight, innerBottom);
        path.Add(innerRight, bottom);
        path.Add(innerLeft, bottom);
        path.Add(innerLeft, innerBottom);
        path.Add(left, innerBottom);
        path.Close();
        // The ArcSegment3 spans the horizontal bar from left to right and innerTop to innerBottom.
        path.Add(new ArcSegment3(left, innerTop, right, innerBottom));
        return path;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override PresetShapeType Kind()
    {
        return PresetShapeType.MathPlus;
    }

    protected override void InitAdjustments(GeometryFormulas.GuideBuilder guides)
    {
        guides.Add(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 10), 23520d);
    }

    public StarShape(ShapeContext context) : base(context)
    {
    }
}
