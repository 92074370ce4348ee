/*
 * Builds a rectangle with two diagonal pairs of corners cut off, and reports its kind as
 * Snip2DiagRect.
 */
using System;
/// <summary>
/// One snip cuts the top-left and bottom-right corners, and the other cuts the top-right and
/// bottom-left corners. An ArcSegment3 is inset by half the larger snip.
/// </summary>
internal class TriangleShape : PresetGeometry
{
    public override PathBuilder2 BuildPath()
    {
        double firstAdjust, secondAdjust, firstSnip, firstRight, firstBottom, secondSnip, secondRight, secondBottom, difference, largestSnip, inset, insetRight, insetBottom;
        PathBuilder2 path;
        // Each snip is pinned to 0..50000, so a cut never passes half the shorter side.
        firstAdjust = GeometryFormulas.Pin(0d, this.Adjustments().Value(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 5)), 50000d);
        secondAdjust = GeometryFormulas.Pin(0d, this.Adjustments().Value(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 5)), 50000d);
        firstSnip = GeometryFormulas.MulDiv(System.Math.Min(Context().Bounds().Height(), Context().Bounds().Width()), firstAdjust, 100000d);
        firstRight = GeometryFormulas.AddSub(Context().Bounds().Width(), 0d, firstSnip);
        firstBottom = GeometryFormulas.AddSub(Context().Bounds().Height(), 0d, firstSnip);
        secondSnip = GeometryFormulas.MulDiv(System.Math.Min(Context().Bounds().Height(), Context().Bounds().Width()), secondAdjust, 100000d);
        secondRight = GeometryFormulas.AddSub(Context().Bounds().Width(), 0d, secondSnip);
        secondBottom = GeometryFormulas.AddSub(Context().Bounds().Height(), 0d, secondSnip);
        // IfElse keeps firstSnip only when it is strictly larger; equal snips take secondSnip,
        // which has the same value.
        difference = GeometryFormulas.AddSub(firstSnip, 0d, secondSnip);
        // For bounds of 200 × 100 with values 0 and 16667: firstSnip = 0, secondSnip ≈ 16.67,
        // difference < 0, so largestSnip ≈ 16.67 and inset ≈ 8.33.
        largestSnip = GeometryFormulas.IfElse(difference, firstSnip, secondSnip);
        inset = GeometryFormulas.MulDiv(largestSnip, 1d, 2d);
        insetRight = GeometryFormulas.AddSub(Context().Bounds().Width(), 0d, inset);
        insetBottom = GeometryFormulas.AddSub(Context().Bounds().Height(), 0d, inset);
        path = new PathBuilder2(Context());
        path.Add(Context().Bounds().Width(), Context().Bounds().Height(), PathFillMode.Normal, false, true);
        // The outline runs clockwise from the top edge. With a zero snip, consecutive points
        // coincide and that corner stays square.
        path.MoveTo(firstSnip, 0d);
        path.Add(secondRight, 0d);
        path.Add(Context().Bounds().Width(), secondSnip);
        path.Add(Context().Bounds().Width(), firstBottom);
        path.Add(firstRight, Context().Bounds().Height());
        path.Add(secondSnip, Context().Bounds().Height());
        path.Add(0d, secondBottom);
        path.Add(0d, firstSnip);
        path.Close();
        // The ArcSegment3 uses the larger snip for its inset, so it stays clear of both cuts.
        path.Add(new ArcSegment3(inset, inset, insetRight, insetBottom));
        return path;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override PresetShapeType Kind()
    {
        return PresetShapeType.Snip2DiagRect;
    }

    protected override void InitAdjustments(GeometryFormulas.GuideBuilder guides)
    {
        // Two adjustment entries are added with default values 0 and 16667.
        guides.Add(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 2), 0d);
        guides.Add(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 2), 16667d);
    }

    public TriangleShape(ShapeContext context) : base(context)
    {
    }
}
