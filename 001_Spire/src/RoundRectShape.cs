/*
 * Builds an eight-sided outline by cutting equal corners off the bounds, and reports its kind as
 * Octagon.
 */
using System;
/// <summary>
/// The corner cut depends on the shorter side, so the cuts stay square on stretched bounds, and an
/// ArcSegment3 is appended inside half the cut.
/// </summary>
internal class RoundRectShape : PresetGeometry
{
    public override PathBuilder2 BuildPath()
    {
        double adjust, corner, right, bottom, inset, insetRight, insetBottom;
        PathBuilder2 path;
        // The adjustment is pinned to 0..50000, so at most half the shorter side is cut from each
        // end of an edge and the cuts on one side can meet but not cross.
        adjust = GeometryFormulas.Pin(0d, this.Adjustments().Value(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 8)), 50000d);
        // For 100 × 100 bounds and the default 29289, corner ≈ 29.29, right and bottom ≈ 70.71,
        // and inset ≈ 14.64.
        corner = GeometryFormulas.MulDiv(System.Math.Min(Context().Bounds().Height(), Context().Bounds().Width()), adjust, 100000d);
        right = GeometryFormulas.AddSub(Context().Bounds().Width(), 0d, corner);
        bottom = GeometryFormulas.AddSub(Context().Bounds().Height(), 0d, corner);
        inset = GeometryFormulas.MulDiv(corner, 1d, 2d);
        insetRight = GeometryFormulas.AddSub(Context().Bounds().Width(), 0d, inset);
        insetBottom = GeometryFormulas.AddSub(Context().Bounds().Height(), 0d, inset);
        path = new PathBuilder2(Context());
        path.Add(Context().Bounds().Width(), Context().Bounds().Height(), PathFillMode.Normal, false, true);
        // The vertices go clockwise from the left edge: two points on each side, each corner
        // distance from a corner.
        path.MoveTo(0d, corner);
        path.Add(corner, 0d);
        path.Add(right, 0d);
        path.Add(Context().Bounds().Width(), corner);
        path.Add(Context().Bounds().Width(), bottom);
        path.Add(right, Context().Bounds().Height());
        path.Add(corner, Context().Bounds().Height());
        path.Add(0d, bottom);
        path.Close();
        // The ArcSegment3 corners are inset by half the cut on all four sides.
        path.Add(new ArcSegment3(inset, inset, insetRight, insetBottom));
        return path;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override PresetShapeType Kind()
    {
        return PresetShapeType.Octagon;
    }

    protected override void InitAdjustments(GeometryFormulas.GuideBuilder guides)
    {
        guides.Add(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 19), 29289d);
    }

    public RoundRectShape(ShapeContext context) : base(context)
    {
    }
}
