internal partial class OctagonGeometry : ShapeBase3
{
    /// <summary>
    /// Guide name read in BuildGeometry and given its default of 37500 in SetDefaultAdjustments.
    /// </summary>
    private const string AdjustName = "adj";

    public OctagonGeometry(sprᵪ owner)
    : base(owner)
    {
    }

    public override PresetShapeType ShapeType()
    {
        return PresetShapeType.Octagon;
    }

    public override PathBuilder2 BuildGeometry()
    {
        // The stored adj value is passed together with the bounds 0 and 50000, and the result
        // scales both radii below.
        double adjust = GeometryMath2.ᜇ(0d, base.ᜆ().ᜀ(AdjustName), 50000d);
        // Every x value is built from half of ᜃ's result and every y value from half of ᜀ's, so
        // horizontal and vertical positions follow separate dimensions.
        double cosX = GeometryMath2.ᜂ((double)(base.ᜅ().ᜂ().ᜃ()) / 2, 2700000d);
        double diagLeft = GeometryMath2.ᜅ((double)(base.ᜅ().ᜂ().ᜃ()) / 2, 0d, cosX);
        double diagRight = GeometryMath2.ᜅ((double)(base.ᜅ().ᜂ().ᜃ()) / 2, cosX, 0d);
        double sinY = GeometryMath2.ᜁ((double)(base.ᜅ().ᜂ().ᜀ()) / 2, 2700000d);
        double diagTop = GeometryMath2.ᜅ((double)(base.ᜅ().ᜂ().ᜀ()) / 2, 0d, sinY);
        double diagBottom = GeometryMath2.ᜅ((double)(base.ᜅ().ᜂ().ᜀ()) / 2, sinY, 0d);
        double radiusX = GeometryMath2.ᜆ((double)(base.ᜅ().ᜂ().ᜃ()) / 2, adjust, 50000d);
        double radiusY = GeometryMath2.ᜆ((double)(base.ᜅ().ᜂ().ᜀ()) / 2, adjust, 50000d);
        // Each radius is scaled by two fixed fractions; the larger offsets give x1, x4, y1 and y4,
        // the smaller give x2, x3, y2 and y3.
        double outerDx = GeometryMath2.ᜆ(radiusX, 92388d, 100000d);
        double innerDx = GeometryMath2.ᜆ(radiusX, 38268d, 100000d);
        double outerDy = GeometryMath2.ᜆ(radiusY, 92388d, 100000d);
        double innerDy = GeometryMath2.ᜆ(radiusY, 38268d, 100000d);
        double x1 = GeometryMath2.ᜅ((double)(base.ᜅ().ᜂ().ᜃ()) / 2, 0d, outerDx);
        double x2 = GeometryMath2.ᜅ((double)(base.ᜅ().ᜂ().ᜃ()) / 2, 0d, innerDx);
        double x3 = GeometryMath2.ᜅ((double)(base.ᜅ().ᜂ().ᜃ()) / 2, innerDx, 0d);
        double x4 = GeometryMath2.ᜅ((double)(base.ᜅ().ᜂ().ᜃ()) / 2, outerDx, 0d);
        double y1 = GeometryMath2.ᜅ((double)(base.ᜅ().ᜂ().ᜀ()) / 2, 0d, outerDy);
        double y2 = GeometryMath2.ᜅ((double)(base.ᜅ().ᜂ().ᜀ()) / 2, 0d, innerDy);
        double y3 = GeometryMath2.ᜅ((double)(base.ᜅ().ᜂ().ᜀ()) / 2, innerDy, 0d);
        double y4 = GeometryMath2.ᜅ((double)(base.ᜅ().ᜂ().ᜀ()) / 2, outerDy, 0d);
        PathBuilder2 path = new PathBuilder2(base.ᜅ());
        // The path receives the same two results the points are built from as its first two
        // arguments.
        path.ᜀ(base.ᜅ().ᜂ().ᜃ(), base.ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, true);
        // The outline starts at the left middle point and runs through sixteen points, passing the
        // top, right and bottom middle points in turn, before being closed.
        path.ᜀ(0, (double)(base.ᜅ().ᜂ().ᜀ()) / 2);
        path.ᜁ(x1, y2);
        path.ᜁ(diagLeft, diagTop);
        path.ᜁ(x2, y1);
        path.ᜁ((double)(base.ᜅ().ᜂ().ᜃ()) / 2, 0d);
        path.ᜁ(x3, y1);
        path.ᜁ(diagRight, diagTop);
        path.ᜁ(x4, y2);
        path.ᜁ(base.ᜅ().ᜂ().ᜃ(), (double)(base.ᜅ().ᜂ().ᜀ()) / 2);
        path.ᜁ(x4, y3);
        path.ᜁ(diagRight, diagBottom);
        path.ᜁ(x3, y4);
        path.ᜁ((double)(base.ᜅ().ᜂ().ᜃ()) / 2, base.ᜅ().ᜂ().ᜀ());
        path.ᜁ(x2, y4);
        path.ᜁ(diagLeft, diagBottom);
        path.ᜁ(x1, y3);
        path.ᜄ();
        // The text rectangle spans the outer points x1, y1 to x4, y4.
        path.ᜀ(new GuideSet(x1, y1, x4, y4));
        return path;
    }

    protected override void SetDefaultAdjustments(GeometryMath2.GuideCollection guides)
    {
        guides.ᜀ("adj", 37500d);
    }
}
