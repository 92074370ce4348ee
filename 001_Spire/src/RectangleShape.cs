/// <summary>
/// Rectangle preset whose outline is a closed unit square drawn in a 1x1 path space, while its text
/// rectangle covers the full frame. It reads no adjustment, and ApplyLineWidth sets no guide.
/// </summary>
class RectangleShape : ShapeBase3
{
    public RectangleShape(ShapeContext owner) : base(owner)
    {
    }

    public override PresetShapeType Kind()
    {
        return PresetShapeType.Rectangle;
    }

    public override PathBuilder2 BuildGeometry()
    {
        PathBuilder2 builder;
        builder = new PathBuilder2(Host());
        builder.BeginPath(1, 1, PathFillMode.Normal, false, true);
        builder.MoveTo(0, 0);
        builder.LineTo(1, 0);
        builder.LineTo(1, 1);
        builder.LineTo(0, 1);
        builder.Close();
        builder.SetTextBounds(new GuideSet(0, 0, Host().Frame().Width(), Host().Frame().Height()));
        return builder;
    }

    protected override void ApplyLineWidth(GeometryMath2.GuideCollection guides)
    {
    }
}
