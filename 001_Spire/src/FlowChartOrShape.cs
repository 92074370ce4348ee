/// <summary>
/// Builds the flowchart "or" shape from the bounds alone, with no adjustment guides. The first path
/// is a filled ellipse made of four quarter arcs. The second is unfilled and holds a vertical and a
/// horizontal line through the centre. The third repeats the ellipse with fill mode None, drawn
/// after the cross lines. The text rectangle is inset to the points where the ellipse meets its
/// 45-degree diagonals.
/// </summary>
internal class FlowChartOrShape : ShapeBase3
{
    public FlowChartOrShape(ShapeContext host) : base(host) { }
    [System.Runtime.CompilerServices.SpecialName]
    public override PresetShapeType PresetType() { return PresetShapeType.FlowChartOr; }
    public override PathBuilder2 BuildChevronPath() {
		double innerDx;
		double innerDy;
		double textLeft;
		double textRight;
		double textTop;
		double textBottom;
		PathBuilder2 path;
		
		// Angles are in 60000ths of a degree, so 2700000 is 45 degrees and innerDx is half the
		// width times cos 45°. For example, width 200 gives innerDx ≈ 70.71, so the text spans
		// about 29.29 to 170.71.
		innerDx = GeometryMath2.Cos(Owner().Bounds().Width() / 2d, 2700000d);
		innerDy = GeometryMath2.Sin(Owner().Bounds().Height() / 2d, 2700000d);
		textLeft = GeometryMath2.AddSubtract(Owner().Bounds().Width() / 2d, 0d, innerDx);
		textRight = GeometryMath2.AddSubtract(Owner().Bounds().Width() / 2d, innerDx, 0d);
		textTop = GeometryMath2.AddSubtract(Owner().Bounds().Height() / 2d, 0d, innerDy);
		textBottom = GeometryMath2.AddSubtract(Owner().Bounds().Height() / 2d, innerDy, 0d);
		path = new PathBuilder2(Owner());
		path.BeginPath(Owner().Bounds().Width(), Owner().Bounds().Height(), PathFillMode.Normal, false, false);
		path.MoveTo(0d, Owner().Bounds().Height() / 2d);
		// The path starts at the left middle point. Each arc sweeps 5400000 (90 degrees) from
		// start angles 180, 270, 0 and 90 degrees in turn, which closes the full ellipse.
		path.ArcTo(Owner().Bounds().Height() / 2d, Owner().Bounds().Width() / 2d, 10800000d, 5400000d);
		path.ArcTo(Owner().Bounds().Height() / 2d, Owner().Bounds().Width() / 2d, 16200000d, 5400000d);
		path.ArcTo(Owner().Bounds().Height() / 2d, Owner().Bounds().Width() / 2d, 0d, 5400000d);
		path.ArcTo(Owner().Bounds().Height() / 2d, Owner().Bounds().Width() / 2d, 5400000d, 5400000d);
		path.Close();
		path.BeginPath(Owner().Bounds().Width(), Owner().Bounds().Height(), PathFillMode.None, false, true);
		path.MoveTo(Owner().Bounds().Width() / 2d, 0d);
		path.LineTo(Owner().Bounds().Width() / 2d, Owner().Bounds().Height());
		// The second MoveTo starts a separate segment, so the horizontal line is not joined to the
		// vertical one.
		path.MoveTo(0d, Owner().Bounds().Height() / 2d);
		path.LineTo(Owner().Bounds().Width(), Owner().Bounds().Height() / 2d);
		path.BeginPath(Owner().Bounds().Width(), Owner().Bounds().Height(), PathFillMode.None, false, true);
		path.MoveTo(0d, Owner().Bounds().Height() / 2d);
		path.ArcTo(Owner().Bounds().Height() / 2d, Owner().Bounds().Width() / 2d, 10800000d, 5400000d);
		path.ArcTo(Owner().Bounds().Height() / 2d, Owner().Bounds().Width() / 2d, 16200000d, 5400000d);
		path.ArcTo(Owner().Bounds().Height() / 2d, Owner().Bounds().Width() / 2d, 0d, 5400000d);
		path.ArcTo(Owner().Bounds().Height() / 2d, Owner().Bounds().Width() / 2d, 5400000d, 5400000d);
		path.Close();
		path.SetTextRect(new GuideSet(textLeft, textTop, textRight, textBottom));
		return path;
	}
    /// <summary>
    /// No guides are set, because the geometry depends only on the bounds.
    /// </summary>
    protected override void ApplyGuides(GeometryMath2.GuideCollection guides) { }
}
