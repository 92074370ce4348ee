/// <summary>
/// Builds a flowchart terminator outline as one closed path of two straight edges joined by two
/// arcs, with a text rectangle derived from the shape's dimensions; no adjustment values are
/// defined.
/// </summary>
internal class FlowChartTerminatorGeometry : ShapeBase3
{
    public FlowChartTerminatorGeometry(sprᵪ owner )
    : base(owner)
    {
    }

    public override PresetShapeType ShapeType()
    {
        return PresetShapeType.FlowChartTerminator;
    }

    public override PathBuilder2 BuildGeometry()
    {
        double left = GeometryMath2.ᜆ(base.ᜅ().ᜂ().ᜃ(), 1018d, 21600d);
        double right = GeometryMath2.ᜆ(base.ᜅ().ᜂ().ᜃ(), 20582d, 21600d);
        double top = GeometryMath2.ᜆ(base.ᜅ().ᜂ().ᜀ(), 3163d, 21600d);
        double bottom = GeometryMath2.ᜆ(base.ᜅ().ᜂ().ᜀ(), 18437d, 21600d);
        PathBuilder2 path = new PathBuilder2(base.ᜅ());
        // Point coordinates below are fixed numbers within 0 to 21600 rather than values computed
        // from the shape's size.
        path.ᜀ(21600d, 21600d, sprẊ.ᜀ, false, true);
        path.ᜀ(3475d, (double)0);
        path.ᜁ(18125d, (double)0);
        path.ᜀ(10800d, 3475d, 16200000d, 10800000d);
        path.ᜁ(3475d, 21600d);
        path.ᜀ(10800d, 3475d, 5400000d, 10800000d);
        path.ᜄ();
        path.ᜀ(new GuideSet(left, top, right, bottom));
        return path;
    }

    protected override void SetDefaultAdjustments(GeometryMath2.GuideCollection guides)
    {
    }
}
