/// <summary>
/// Supplies the FlowChartInternalStorage geometry with no adjust values. It builds a filled
/// unit-scale rectangle, then an unfilled path on an 8 by 8 grid with two segments at coordinate 1,
/// marking one eighth in from the left and top. A final unfilled unit rectangle forms the outline.
/// The text GuideSet starts at one eighth of each dimension and runs to the full size.
/// </summary>
internal class FlatShape : ShapeBase3
{
    public FlatShape(ShapeContext context) : base(context)
    {
    }

    public override PresetShapeType ShapeType()
    { return PresetShapeType.FlowChartInternalStorage;
    }

    public override PathBuilder2 CreateGeometry()
    {
        PathBuilder2 path = new PathBuilder2(ᜅ());
        path.ᜀ(1d, 1d, PathFill.Normal, false, false);
        path.ᜀ(0d, 0d);
        path.ᜁ(1d, 0d);
        path.ᜁ(1d, 1d);
        path.ᜁ(0d, 1d);
        path.ᜄ();
        path.ᜀ(8d, 8d, PathFill.None, false, true);
        path.ᜀ(1d, 0d);
        path.ᜁ(1d, 8d);
        path.ᜀ(0d, 1d);
        path.ᜁ(8d, 1d);
        path.ᜀ(1d, 1d, PathFill.None, false, true);
        path.ᜀ(0d, 0d);
        path.ᜁ(1d, 0d);
        path.ᜁ(1d, 1d);
        path.ᜁ(0d, 1d);
        path.ᜄ();
        path.ᜀ(new GuideSet(ᜅ().ᜂ().ᜃ() / 8d, ᜅ().ᜂ().ᜀ() / 8d, ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ()));
        return path;
    }

    protected override void SetDefaultAdjustments(GuideCollection adjustValues)
    {
    }
}
