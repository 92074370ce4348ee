/*
 * Builds a four-pointed star from eight straight segments. They alternate between the midpoints of
 * the frame's four edges and four inner corners on the 45-degree diagonals of an ellipse whose
 * radii grow with the adjustment. The inner corners also form the text rectangle, so text sits in
 * the star's core. ApplyLineWidth stores 12500 under a guide key.
 */
using literal = Spire.Presentation.Collections.TextLineFormatCollection;

class FourPointStarShape : ShapeBase3
{
    const string AdjustName = "adj";
    public FourPointStarShape(ShapeContext owner) : base(owner) { }

    public override PresetShapeType Kind()
    {
        return PresetShapeType.Star4;
    }

    public override PathBuilder2 BuildGeometry()
    {
        double adjust;
        double radiusX;
        double radiusY;
        double offsetX;
        double offsetY;
        double leftX;
        double rightX;
        double halfHeight;
        double topY;
        double bottomY;
        double width;
        double height;
        PathBuilder2 builder;
        // The adjustment is pinned to 0..50000, and at 50000 the radii equal half the frame. For
        // example, a 200x100 frame at 12500 gives radii 25 and 12.5. Cos and Sin at 2700000, which
        // is 45 degrees in 60000ths of a degree, then give offsets of about 17.7 and 8.8 from the
        // centre.
        adjust = GeometryMath2.Pin(0, this.Adjustments().GetValue(literal.GetString("", 5)), 50000);
        radiusX = GeometryMath2.MulDiv(Host().Frame().Width() / 2, adjust, 50000);
        radiusY = GeometryMath2.MulDiv(Host().Frame().Height() / 2, adjust, 50000);
        offsetX = GeometryMath2.Cos(radiusX, 2700000);
        offsetY = GeometryMath2.Sin(radiusY, 2700000);
        leftX = GeometryMath2.AddSub(Host().Frame().Width() / 2, 0, offsetX);
        rightX = GeometryMath2.AddSub(Host().Frame().Width() / 2, offsetX, 0);
        halfHeight = Host().Frame().Height() / 2;
        topY = GeometryMath2.AddSub(halfHeight, 0, offsetY);
        bottomY = GeometryMath2.AddSub(Host().Frame().Height() / 2, offsetY, 0);
        width = Host().Frame().Width();
        height = Host().Frame().Height();
        builder = new PathBuilder2(Host());
        builder.BeginPath(width, Host().Frame().Height(), PathFillMode.Normal, false, true);
        // The outline starts at the left-edge midpoint and runs clockwise through the top, right
        // and bottom tips before Close joins it back.
        builder.MoveTo(0, Host().Frame().Height() / 2);
        builder.LineTo(leftX, topY);
        builder.LineTo(Host().Frame().Width() / 2, 0);
        builder.LineTo(rightX, topY);
        builder.LineTo(Host().Frame().Width(), Host().Frame().Height() / 2);
        builder.LineTo(rightX, bottomY);
        builder.LineTo(Host().Frame().Width() / 2, height);
        builder.LineTo(leftX, bottomY);
        builder.Close();
        builder.SetTextBounds(new GuideSet(leftX, topY, rightX, bottomY));
        return builder;
    }

    protected override void ApplyLineWidth(GeometryMath2.GuideCollection guides)
    {
        guides.SetValue(literal.GetString("", 6), 12500);
    }
}
