/// <summary>
/// Builds two elliptical arcs that share the same angles, one on the full ellipse inside the bounds
/// and one on a smaller concentric ellipse, and reports its kind as BlockArc. An angle guide is
/// pinned and reduced to a start angle and a signed sweep through a chain of IfElse selections. A
/// thickness guide scales the inner radii. CloneShape makes a new instance and copies adjustment
/// values across.
/// </summary>
internal class BorderShape : GeometryBase
{
    public BorderShape()
    {
    }

    internal override GeometryPath2 BuildPath()
    {
        double startAngle, opposite, wrapped, negOpposite, sweep, quarter, threeQuarter, endAngle, endWrapped, minusHalfTurn, selectA, selectB, selectC, innerSweep, outerSin, outerCos, outerDx, outerDy, outerX, outerY, thickness, ratio, innerWidth, innerHeight, innerSin, innerCos, innerDx, innerDy, innerX, innerY;
        GeometryPath2 path;
        // The angle is pinned to 0..21599999, just under the 21600000 full turn, so negative or
        // oversized input lands on the nearest end.
        startAngle = GeometryFormulas.Pin(0d, this.Adjustments().Value(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 12)), 21599999d);
        opposite = GeometryFormulas.AddSub(10800000d, 0d, startAngle);
        wrapped = GeometryFormulas.AddSub(32400000d, 0d, startAngle);
        negOpposite = GeometryFormulas.AddSub(0d, 0d, opposite);
        // IfElse picks wrapped when −opposite is positive. The start of 0 gives opposite 10800000,
        // so the value is 10800000; a start of 16200000 gives opposite −5400000, so the value is
        // 32400000 − 16200000 = 16200000.
        sweep = GeometryFormulas.IfElse(negOpposite, wrapped, opposite);
        quarter = GeometryFormulas.AddSub(5400000d, 0d, startAngle);
        threeQuarter = GeometryFormulas.AddSub(16200000d, 0d, startAngle);
        // endAngle is the input angle minus sweep, and endWrapped is that same angle minus a full
        // turn, so the selections below choose between those two representations.
        endAngle = GeometryFormulas.AddSub(startAngle, 0d, sweep);
        endWrapped = GeometryFormulas.AddSub(endAngle, 0d, 21600000d);
        minusHalfTurn = GeometryFormulas.AddSub(0d, 0d, 10800000d);
        // The selections test threeQuarter, then opposite, then quarter. At start 0, quarter is
        // 5400000 > 0, so selectC is endAngle = −10800000.
        selectA = GeometryFormulas.IfElse(threeQuarter, endAngle, endWrapped);
        selectB = GeometryFormulas.IfElse(opposite, endWrapped, selectA);
        selectC = GeometryFormulas.IfElse(quarter, endAngle, selectB);
        // A zero sweep falls back to −10800000. Otherwise the chosen end is kept, so start 0 gives
        // innerSweep −10800000: the arcs start at 10800000 and run back by half a turn.
        innerSweep = GeometryFormulas.IfElse(sweep, selectC, minusHalfTurn);
        // The outer point is found by taking the half-size radii times sin and cos of sweep, then
        // measuring the angle with atan2 and projecting onto the ellipse. For sweep 10800000,
        // outerCos = −h/2 and outerSin = 0, so outerDx = −w/2, outerDy = 0, and the point is (0,
        // h/2).
        outerSin = GeometryFormulas.Sin(Context().Bounds().Width() / 2d, sweep);
        outerCos = GeometryFormulas.Cos(Context().Bounds().Height() / 2d, sweep);
        outerDx = GeometryFormulas.Cos(Context().Bounds().Width() / 2d, outerCos, outerSin);
        outerDy = GeometryFormulas.SinAtan2(Context().Bounds().Height() / 2d, outerCos, outerSin);
        outerX = GeometryFormulas.AddSub(Context().Bounds().Width() / 2d, outerDx, 0d);
        outerY = GeometryFormulas.AddSub(Context().Bounds().Height() / 2d, outerDy, 0d);
        // Thickness is pinned to 0..99000, so the inner ellipse always stays smaller than the
        // outer one; 25000 gives ratio 0.25, and a width of 200 gives innerWidth 25.
        thickness = GeometryFormulas.Pin(0d, this.Adjustments().Value(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 12)), 99000d);
        ratio = GeometryFormulas.MulDiv(thickness, 1d, 100000d);
        innerWidth = GeometryFormulas.MulDiv(Context().Bounds().Width() / 2d, ratio, 1d);
        innerHeight = GeometryFormulas.MulDiv(Context().Bounds().Height() / 2d, ratio, 1d);
        innerSin = GeometryFormulas.Sin(innerWidth, sweep);
        innerCos = GeometryFormulas.Cos(innerHeight, sweep);
        // Like the outer point, the inner start point is projected onto the smaller ellipse using
        // the same sweep angle.
        innerDx = GeometryFormulas.Cos(innerWidth, innerCos, innerSin);
        innerDy = GeometryFormulas.SinAtan2(innerHeight, innerCos, innerSin);
        innerX = GeometryFormulas.AddSub(Context().Bounds().Width() / 2d, innerDx, 0d);
        innerY = GeometryFormulas.AddSub(Context().Bounds().Height() / 2d, innerDy, 0d);
        path = new GeometryPath2(Context().Bounds().Width(), Context().Bounds().Height(), LineStyle2.Normal, false, true);
        // Each figure starts at its projected point and then adds an arc. The radii are passed
        // height first, then width, and both arcs share the start and sweep angles.
        path.StartFigure();
        path.Add(innerX, innerY);
        path.Add(innerHeight, innerWidth, sweep, innerSweep);
        path.StartFigure();
        path.Add(outerX, outerY);
        path.Add(Context().Bounds().Height() / 2d, Context().Bounds().Width() / 2d, sweep, innerSweep);
        return path;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override ShapeKind2 BorderKind()
    {
        return ShapeKind2.BlockArc;
    }

    protected override void InitAdjustments(GeometryFormulas.GuideBuilder A_0)
    {
        A_0.Add(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 9), 0d);
        A_0.Add(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 9), 25000d);
    }

    /// <summary>
    /// The copy is a fresh BorderShape whose adjustments are set from this instance's values, one
    /// read and write per call below.
    /// </summary>
    public override ShapeModel CloneShape()
    {
        BorderShape copy;
        copy = new BorderShape();
        copy.Adjustments().Value(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 15), this.Adjustments().Value(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 15)));
        copy.Adjustments().Value(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 15), this.Adjustments().Value(Spire.Presentation.Collections.TextLineFormatCollection.Decode("", 15)));
        return copy;
    }
}
