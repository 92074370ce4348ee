/// <summary>
/// Builds a callout preset from six adjustment guides. The first path is a filled, closed rectangle
/// that covers the bounds. The second is an unfilled, open three-point line whose points come from
/// the guides scaled against the bounds. ApplyGuides supplies the default guide values and
/// BuildChevronPath reads them back by key, so the keys in both methods must match. The text
/// rectangle is the full bounds.
/// </summary>
internal class Callout2Shape : ShapeBase3
{
    private const string Adjust1Key = "adj1";
    private const string Adjust2Key = "adj2";
    private const string Adjust3Key = "adj3";
    private const string Adjust4Key = "adj4";
    private const string Adjust5Key = "adj5";
    private const string Adjust6Key = "adj6";

    public Callout2Shape(ShapeContext host) : base(host) { }
    [System.Runtime.CompilerServices.SpecialName]
    public override PresetShapeType PresetType() { return PresetShapeType.Callout2; }
    public override PathBuilder2 BuildChevronPath() {
		double y1;
		double x1;
		double y2;
		double x2;
		double y3;
		double x3;
		PathBuilder2 path;

		// Each guide is a fraction of the bounds in units of 1/100000: adj1, adj3 and adj5 scale
		// the height, and adj2, adj4 and adj6 scale the width. For example, height 200 with adj1 =
		// 18750 gives y1 = 200 * 18750 / 100000 = 37.5.
		y1 = GeometryMath2.MulDiv(Owner().Bounds().Height(), this.Guides().GetValue("adj1"), 100000d);
		x1 = GeometryMath2.MulDiv(Owner().Bounds().Width(), this.Guides().GetValue("adj2"), 100000d);
		y2 = GeometryMath2.MulDiv(Owner().Bounds().Height(), this.Guides().GetValue("adj3"), 100000d);
		x2 = GeometryMath2.MulDiv(Owner().Bounds().Width(), this.Guides().GetValue("adj4"), 100000d);
		y3 = GeometryMath2.MulDiv(Owner().Bounds().Height(), this.Guides().GetValue("adj5"), 100000d);
		x3 = GeometryMath2.MulDiv(Owner().Bounds().Width(), this.Guides().GetValue("adj6"), 100000d);
		path = new PathBuilder2(Owner());
		path.BeginPath(Owner().Bounds().Width(), Owner().Bounds().Height(), PathFillMode.Normal, false, true);
		path.MoveTo(0d, 0d);
		path.LineTo(Owner().Bounds().Width(), 0d);
		path.LineTo(Owner().Bounds().Width(), Owner().Bounds().Height());
		path.LineTo(0d, Owner().Bounds().Height());
		path.Close();
		// The second path uses fill mode None and is never closed, so the leader line is drawn
		// without fill.
		path.BeginPath(Owner().Bounds().Width(), Owner().Bounds().Height(), PathFillMode.None, false, true);
		path.MoveTo(x1, y1);
		path.LineTo(x2, y2);
		path.LineTo(x3, y3);
		path.SetTextRect(new GuideSet(0d, 0d, Owner().Bounds().Width(), Owner().Bounds().Height()));
		return path;
	}
    protected override void ApplyGuides(GeometryMath2.GuideCollection guides) {
		guides.SetValue("adj1", 18750d);
		// Negative values and values over 100000 put points outside the bounds. For example,
		// height 200 with adj5 = 112500 gives y3 = 225, below the bottom edge.
		guides.SetValue("adj2", -8333d);
		guides.SetValue("adj3", 18750d);
		guides.SetValue("adj4", -16667d);
		guides.SetValue("adj5", 112500d);
		guides.SetValue("adj6", -46667d);
	}
}
