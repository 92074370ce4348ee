/// <summary>
/// Produces the drawing path for this geometry from two stored adjustment values. BuildShape
/// derives a chain of angles from the first value and an inner scale from the second. It takes half
/// of each dimension returned by ᜅ().ᜂ() as the outer radii and scaled halves as the inner radii.
/// From these it emits two subpaths, each started with ᜌ(), moved to an end point and given one arc
/// call. ApplyDefaults supplies the starting values 0 and 25000, and Clone carries values into a
/// new instance.
/// </summary>
internal class ArcGeometry : ShapeBase {
    private const string Adjust1Name = "adj1";
    private const string Adjust2Name = "adj2";
    [System.Runtime.CompilerServices.SpecialName]
    public override sprេ GeometryKind() {
        return sprេ.ᜎ;
    }
    /// <summary>
    /// Creates a new instance, whose constructor sets nothing, then copies two values across from
    /// this instance through ᜆ().
    /// </summary>
    public override ShapeNode3 Clone() {
        ArcGeometry copy;
        copy = new ArcGeometry();
        copy.ᜆ().ᜀ("", this.ᜆ().ᜀ(""));
        copy.ᜆ().ᜀ("", this.ᜆ().ᜀ(""));
        return copy;
    }
    public ArcGeometry() {
    }
    internal override GeometryPath BuildShape() {
        double startAngle, mirrorAngle, wrapAngle, negMirror, sweepAngle, quarterAngle, threeQuarterAngle, endAngle, wrappedEnd, negHalfTurn;
        double endFix1, endFix2, endFix3, reverseSweep;
        double outerCos, outerSin, outerDx, outerDy, outerX, outerY;
        double thickness, innerScale, innerRadiusX, innerRadiusY;
        double innerStartCos, innerStartSin, innerStartDx, innerStartDy;
        double innerCos, innerSin, innerDx, innerDy, innerX, innerY;
        GeometryPath path;
        // Every angle computed below descends from startAngle, which comes from the first stored
        // value together with the constants 0 and 21599999.
        startAngle = GeometryMath2.ᜇ(0d, this.ᜆ().ᜀ(""), 21599999d);
        mirrorAngle = GeometryMath2.ᜅ(10800000d, 0d, startAngle);
        wrapAngle = GeometryMath2.ᜅ(32400000d, 0d, startAngle);
        negMirror = GeometryMath2.ᜅ(0d, 0d, mirrorAngle);
        sweepAngle = GeometryMath2.ᜃ(negMirror, wrapAngle, mirrorAngle);
        quarterAngle = GeometryMath2.ᜅ(5400000d, 0d, startAngle);
        threeQuarterAngle = GeometryMath2.ᜅ(16200000d, 0d, startAngle);
        endAngle = GeometryMath2.ᜅ(startAngle, 0d, sweepAngle);
        wrappedEnd = GeometryMath2.ᜅ(endAngle, 0d, 21600000d);
        negHalfTurn = GeometryMath2.ᜅ(0d, 0d, 10800000d);
        // endFix1 to endFix3 chain three steps keyed on offsets of startAngle. reverseSweep
        // combines the last of them with sweepAngle and negHalfTurn, and it becomes the second
        // angle argument of both arc calls.
        endFix1 = GeometryMath2.ᜃ(threeQuarterAngle, endAngle, wrappedEnd);
        endFix2 = GeometryMath2.ᜃ(mirrorAngle, wrappedEnd, endFix1);
        endFix3 = GeometryMath2.ᜃ(quarterAngle, endAngle, endFix2);
        reverseSweep = GeometryMath2.ᜃ(sweepAngle, endFix3, negHalfTurn);
        // In every computation here the ᜃ() dimension feeds the x-side values and the ᜀ()
        // dimension the y-side values, each halved before use.
        outerCos = GeometryMath2.ᜁ(ᜅ().ᜂ().ᜃ() / 2d, sweepAngle);
        outerSin = GeometryMath2.ᜂ(ᜅ().ᜂ().ᜀ() / 2d, sweepAngle);
        outerDx = GeometryMath2.ᜂ(ᜅ().ᜂ().ᜃ() / 2d, outerSin, outerCos);
        outerDy = GeometryMath2.ᜀ(ᜅ().ᜂ().ᜀ() / 2d, outerSin, outerCos);
        outerX = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2d, outerDx, 0d);
        outerY = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 2d, outerDy, 0d);
        // The second stored value is taken with 0 and 99000, then combined with 1 and 100000 to
        // give innerScale, which is applied to both half-dimensions to form the inner radii.
        thickness = GeometryMath2.ᜇ(0d, this.ᜆ().ᜀ(""), 99000d);
        innerScale = GeometryMath2.ᜆ(thickness, 1d, 100000d);
        innerRadiusX = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜃ() / 2d, innerScale, 1d);
        innerRadiusY = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜀ() / 2d, innerScale, 1d);
        innerStartCos = GeometryMath2.ᜁ(innerRadiusX, startAngle);
        innerStartSin = GeometryMath2.ᜂ(innerRadiusY, startAngle);
        innerStartDx = GeometryMath2.ᜂ(innerRadiusX, innerStartSin, innerStartCos);
        innerStartDy = GeometryMath2.ᜀ(innerRadiusY, innerStartSin, innerStartCos);
        GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2d, innerStartDx, 0d);
        GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 2d, innerStartDy, 0d);
        innerCos = GeometryMath2.ᜁ(innerRadiusX, sweepAngle);
        innerSin = GeometryMath2.ᜂ(innerRadiusY, sweepAngle);
        innerDx = GeometryMath2.ᜂ(innerRadiusX, innerSin, innerCos);
        innerDy = GeometryMath2.ᜀ(innerRadiusY, innerSin, innerCos);
        innerX = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2d, innerDx, 0d);
        innerY = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 2d, innerDy, 0d);
        // Both subpaths go into one GeometryPath sized to the full ᜅ().ᜂ() dimensions, with the
        // inner subpath added first.
        path = new GeometryPath(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, true);
        path.ᜌ();
        path.ᜀ(innerX, innerY);
        // The arc call receives the y radius before the x radius, and the outer arc below keeps
        // the same order.
        path.ᜀ(innerRadiusY, innerRadiusX, sweepAngle, reverseSweep);
        path.ᜌ();
        path.ᜀ(outerX, outerY);
        path.ᜀ(ᜅ().ᜂ().ᜀ() / 2d, ᜅ().ᜂ().ᜃ() / 2d, sweepAngle, reverseSweep);
        return path;
    }
    protected override void ApplyDefaults(GeometryMath2.GuideCollection guides) {
        // Two defaults are registered in this order, 0 then 25000, so BuildShape has values to
        // read before any are set.
        guides.ᜀ("", 0d);
        guides.ᜀ("", 25000d);
    }
}
