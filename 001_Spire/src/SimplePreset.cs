/// <summary>
/// Builds a parallelogram for the flowchart input/output preset. The outline is drawn in a 5-by-5
/// path space, slanted by one unit. The text rectangle spans from one fifth to four fifths of the
/// real width over the full height. ApplyDefaults sets no adjustments.
/// </summary>
internal class SimplePreset : ShapeBase3
{
	public SimplePreset(ShapeContext context) : base(context)
	{
	}
	public override PresetShapeType Kind()
	{
			return PresetShapeType.FlowChartInputOutput;
	}
	public override PathBuilder2 BuildPath()
	{
		double height = this.Context().Bounds().Height();
		double width = this.Context().Bounds().Width();
		double right = GeometryMath2.MulDiv(width, 4.0, 5.0);
		PathBuilder2 path = new PathBuilder2(this.Context());
		path.Initialize(5.0, 5.0, PathFillMode.Normal, false, true);
		path.MoveTo(0.0, 5.0);
		path.LineTo(1.0, 0.0);
		path.LineTo(5.0, 0.0);
		path.LineTo(4.0, 5.0);
		path.Close();
		path.SetTextRect(new GuideSet(width / 5.0, 0.0, right, height));
		return path;
	}
	protected override void ApplyDefaults(GeometryMath2.GuideCollection guides)
	{
	}
}
