internal partial class ShapeTemplate : ShapeBase
{
	private const string AdjustKey = "adj";

	[System.Runtime.CompilerServices.SpecialName]
    public override ShapePreset PresetType() { return ShapePreset.DoubleArc; }
    /// <summary>
    /// Returns a new ShapeTemplate that carries only the current adj guide value.
    /// </summary>
    public override ShapeNode3 GetAdjustments() {
		ShapeTemplate copy;
		copy = new ShapeTemplate();
		copy.Guides().SetValue("adj", this.Guides().GetValue("adj"));
		return copy;
	}
    public ShapeTemplate() { }
    internal override GeometryPath BuildGeometry() {
		double adjust;
		double arcHeight;
		double lowerTop;
		double swingAngle;
		GeometryPath path;

		// adj is pinned to the range 0 to 33333, then scaled by height / 100000. For example,
		// height 140 with the default 14286 gives arcHeight = 140 * 14286 / 100000 ≈ 20.0.
		adjust = GeometryMath2.Pin(0d, this.Guides().GetValue("adj"), 33333d);
		arcHeight = GeometryMath2.MulDiv(adjust, Owner().Bounds().Height(), 100000d);
		GeometryMath2.AddSubtract(0d, arcHeight, 0d);
		lowerTop = GeometryMath2.AddSubtract(Owner().Bounds().Height(), 0d, arcHeight);
		// swingAngle works out to −10800000, which is a 180-degree sweep in the negative
		// direction.
		swingAngle = GeometryMath2.MulDiv(10800000d, -1d, 1d);
		path = new GeometryPath(Owner().Bounds().Width(), Owner().Bounds().Height(), PathFillMode.Normal, false, true);
		path.StartFigure();
		path.MoveTo(0d, 0d);
		// Both figures use the same radii and angles and differ only in where they start: the
		// first at the top-left corner, the second at lowerTop, which is arcHeight above the
		// bottom edge.
		path.ArcTo(arcHeight, Owner().Bounds().Width() / 2d, 10800000d, swingAngle);
		path.StartFigure();
		path.MoveTo(0d, lowerTop);
		path.ArcTo(arcHeight, Owner().Bounds().Width() / 2d, 10800000d, swingAngle);
		return path;
	}
    protected override void ApplyGuides(GeometryMath2.GuideCollection guides) { guides.SetValue("adj", 14286d); }
}
