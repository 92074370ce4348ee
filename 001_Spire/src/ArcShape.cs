/// <summary>
/// Builds a closed outline from eight narrow triangles spaced around the bounds and a full ellipse
/// in the middle, and reports its kind as Sun. One adjustment sets the gap between the ellipse and
/// the triangle tips, and every triangle corner is derived from it. Guide values are fractions of
/// 100000 until they are scaled by the bounds' width or height. The path is built in order: eight
/// closed triangles, then the ellipse, then an ArcSegment3 spanning two corner points that sit on
/// the ellipse's diagonal.
/// </summary>
internal class ArcShape : PresetGeometry
{
    public override PathBuilder2 BuildPath()
    {
        double adjust, gap, cosPart, sinPart, cosInset, sinInset, diagPart, diagFar, diagNear, rayA, rayB, rayC, rayD, rayE, rayAFar, rayCFar, rayDFar, rayEFar, outerX1, outerY1, outerX2, outerY2;
        double xDiagFar, xDiagNear, xRayA, xRayC, xRayD, xRayE, xRayAFar, xRayCFar, xRayDFar, xRayEFar, xAdjust, xGap;
        double yGap, yDiagFar, yDiagNear, yRayA, yRayC, yRayD, yRayE, yRayAFar, yRayCFar, yRayDFar, yRayEFar;
        PathBuilder2 path;
        // The adjustment is pinned to 12500..46875, so a value such as 60000 is treated as 46875,
        // and the gap computed below stays between 3125 and 37500.
        adjust = GeometryFormulas.Pin(12500d, this.Adjustments().Value(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 0)), 46875d);
        // The gap is half the extent (50000) minus the adjustment; with the default 25000, the gap
        // is 25000.
        gap = GeometryFormulas.AddSub(50000d, 0d, adjust);
        // The multipliers over 32768 split the gap along two directions: with gap 25000, cosPart ≈
        // 23097 and sinPart ≈ 9567, so cosInset ≈ 26903 and sinInset ≈ 40433.
        cosPart = GeometryFormulas.MulDiv(gap, 30274d, 32768d);
        sinPart = GeometryFormulas.MulDiv(gap, 12540d, 32768d);
        cosInset = GeometryFormulas.AddSub(50000d, 0d, cosPart);
        sinInset = GeometryFormulas.AddSub(50000d, 0d, sinPart);
        // diagPart ≈ 17677 for gap 25000, which puts the diagonal corner points at about 32323 and
        // 67677.
        diagPart = GeometryFormulas.MulDiv(gap, 23170d, 32768d);
        diagFar = GeometryFormulas.AddSub(50000d, diagPart, 0d);
        diagNear = GeometryFormulas.AddSub(50000d, 0d, diagPart);
        // The triangle base points sit three quarters of the way in from the edge: rayA ≈ 20177
        // and rayB ≈ 30325 for the default. rayC and rayD add 3662, and rayE adds 12500, giving ≈
        // 23839, 33986 and 42825.
        rayA = GeometryFormulas.MulDiv(cosInset, 3d, 4d);
        rayB = GeometryFormulas.MulDiv(sinInset, 3d, 4d);
        rayC = GeometryFormulas.AddSub(rayA, 3662d, 0d);
        rayD = GeometryFormulas.AddSub(rayB, 3662d, 0d);
        rayE = GeometryFormulas.AddSub(rayB, 12500d, 0d);
        // The mirrored values are measured from the far edge (100000 − v), so the right and bottom
        // triangles mirror the left and top ones.
        rayAFar = GeometryFormulas.AddSub(100000d, 0d, rayA);
        rayCFar = GeometryFormulas.AddSub(100000d, 0d, rayC);
        rayDFar = GeometryFormulas.AddSub(100000d, 0d, rayD);
        rayEFar = GeometryFormulas.AddSub(100000d, 0d, rayE);
        // The four outer tips for the diagonal triangles lie at about 85.4% and 14.6% of the width
        // and height (18436/21600 and 3163/21600), and they do not depend on the adjustment.
        outerX1 = GeometryFormulas.MulDiv(Context().Bounds().Width(), 18436d, 21600d);
        outerY1 = GeometryFormulas.MulDiv(Context().Bounds().Height(), 3163d, 21600d);
        outerX2 = GeometryFormulas.MulDiv(Context().Bounds().Width(), 3163d, 21600d);
        outerY2 = GeometryFormulas.MulDiv(Context().Bounds().Height(), 18436d, 21600d);
        // Each guide is turned into a coordinate as size × v / 100000; for a width of 200, xRayA =
        // 200 × 20177 / 100000 ≈ 40.4.
        xDiagFar = GeometryFormulas.MulDiv(Context().Bounds().Width(), diagFar, 100000d);
        xDiagNear = GeometryFormulas.MulDiv(Context().Bounds().Width(), diagNear, 100000d);
        xRayA = GeometryFormulas.MulDiv(Context().Bounds().Width(), rayA, 100000d);
        xRayC = GeometryFormulas.MulDiv(Context().Bounds().Width(), rayC, 100000d);
        xRayD = GeometryFormulas.MulDiv(Context().Bounds().Width(), rayD, 100000d);
        xRayE = GeometryFormulas.MulDiv(Context().Bounds().Width(), rayE, 100000d);
        xRayAFar = GeometryFormulas.MulDiv(Context().Bounds().Width(), rayAFar, 100000d);
        xRayCFar = GeometryFormulas.MulDiv(Context().Bounds().Width(), rayCFar, 100000d);
        xRayDFar = GeometryFormulas.MulDiv(Context().Bounds().Width(), rayDFar, 100000d);
        xRayEFar = GeometryFormulas.MulDiv(Context().Bounds().Width(), rayEFar, 100000d);
        xAdjust = GeometryFormulas.MulDiv(Context().Bounds().Width(), adjust, 100000d);
        xGap = GeometryFormulas.MulDiv(Context().Bounds().Width(), gap, 100000d);
        yGap = GeometryFormulas.MulDiv(Context().Bounds().Height(), gap, 100000d);
        yDiagFar = GeometryFormulas.MulDiv(Context().Bounds().Height(), diagFar, 100000d);
        yDiagNear = GeometryFormulas.MulDiv(Context().Bounds().Height(), diagNear, 100000d);
        yRayA = GeometryFormulas.MulDiv(Context().Bounds().Height(), rayA, 100000d);
        yRayC = GeometryFormulas.MulDiv(Context().Bounds().Height(), rayC, 100000d);
        yRayD = GeometryFormulas.MulDiv(Context().Bounds().Height(), rayD, 100000d);
        yRayE = GeometryFormulas.MulDiv(Context().Bounds().Height(), rayE, 100000d);
        yRayAFar = GeometryFormulas.MulDiv(Context().Bounds().Height(), rayAFar, 100000d);
        yRayCFar = GeometryFormulas.MulDiv(Context().Bounds().Height(), rayCFar, 100000d);
        yRayDFar = GeometryFormulas.MulDiv(Context().Bounds().Height(), rayDFar, 100000d);
        yRayEFar = GeometryFormulas.MulDiv(Context().Bounds().Height(), rayEFar, 100000d);
        path = new PathBuilder2(Context());
        // The path starts with the full bounds and normal fill. Every MoveTo…Close group below
        // adds one triangle: first the tip on an edge or outer corner, then its two base points.
        path.Add(Context().Bounds().Width(), Context().Bounds().Height(), PathFillMode.Normal, false, true);
        path.MoveTo(Context().Bounds().Width(), Context().Bounds().Height() / 2d);
        path.Add(xRayAFar, yRayEFar);
        path.Add(xRayAFar, yRayE);
        path.Close();
        path.MoveTo(outerX1, outerY1);
        path.Add(xRayCFar, yRayD);
        path.Add(xRayDFar, yRayC);
        path.Close();
        path.MoveTo(Context().Bounds().Width() / 2d, 0d);
        path.Add(xRayEFar, yRayA);
        path.Add(xRayE, yRayA);
        path.Close();
        path.MoveTo(outerX2, outerY1);
        path.Add(xRayD, yRayC);
        path.Add(xRayC, yRayD);
        path.Close();
        path.MoveTo(0d, Context().Bounds().Height() / 2d);
        path.Add(xRayA, yRayE);
        path.Add(xRayA, yRayEFar);
        path.Close();
        path.MoveTo(outerX2, outerY2);
        path.Add(xRayC, yRayDFar);
        path.Add(xRayD, yRayCFar);
        path.Close();
        path.MoveTo(Context().Bounds().Width() / 2d, Context().Bounds().Height());
        path.Add(xRayE, yRayAFar);
        path.Add(xRayEFar, yRayAFar);
        path.Close();
        path.MoveTo(outerX1, outerY2);
        path.Add(xRayDFar, yRayCFar);
        path.Add(xRayCFar, yRayDFar);
        path.Close();
        // The ellipse starts at the left end of its horizontal axis, xAdjust from the left edge
        // and at mid-height, so the gap plus xAdjust reaches the centre.
        path.MoveTo(xAdjust, Context().Bounds().Height() / 2d);
        // An arc with radii xGap and yGap starts at 10800000 and sweeps 21600000, a full turn in
        // these angle units, and closes into the middle ellipse.
        path.Add(yGap, xGap, 10800000d, 21600000d);
        path.Close();
        // The ArcSegment3 corners come from diagNear and diagFar, about 32.3% and 67.7% of each
        // dimension for the default adjustment.
        path.Add(new ArcSegment3(xDiagNear, yDiagNear, xDiagFar, yDiagFar));
        return path;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override PresetShapeType Kind()
    {
        return PresetShapeType.Sun;
    }

    protected override void InitAdjustments(GeometryFormulas.GuideBuilder guides)
    {
        // A single adjustment defaults to 25000, which is where the traces above begin.
        guides.Add(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 8), 25000d);
    }

    public ArcShape(ShapeContext context) : base(context)
    {
    }
}
