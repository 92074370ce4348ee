/// <summary>
/// Builds a triangle with its base along the bottom edge and its apex on the top edge. The apex
/// position comes from one adjustment pinned to 0..100000, and the default 50000 puts it at the
/// centre. The text box is always half the width wide, starts at half the apex x and covers the
/// lower half of the height.
/// </summary>
internal class TriangleGeometry : PresetShapeBuilder
{
	public TriangleGeometry(RenderContext context) : base(context)
	{
	}

	public override PresetShapeKind Kind
	{
		get { return PresetShapeKind.Triangle; }
	}

	public override Slide2 BuildPath()
	{
		double width = GetContext().GetSize().GetWidth();
		double height = GetContext().GetSize().GetHeight();
		double adj = GeometryMath.Pin(0d, GetAdjustments().GetValue(ADJ1), 100000d);
		// For example, width 100 at the default puts the apex at x2 50 and the text box from x1 25
		// to x3 75.
		double x1 = GeometryMath.MulDiv(width, adj, 200000d);
		double x2 = GeometryMath.MulDiv(width, adj, 100000d);
		double x3 = GeometryMath.AddSubtract(x1, width / 2d, 0d);

		Slide2 path = new Slide2(GetContext());
		path.NewPath(width, height, PathFillMode2.Normal, false, true);
		path.MoveTo(0d, height);
		path.LineTo(x2, 0d);
		path.LineTo(width, height);
		path.Close();
		path.SetTextRectangle(new GuideRect(x1, height / 2d, x3, height));
		return path;
	}

	protected override void SetDefaults(GeometryContext context)
	{
		context.SetValue(ADJ1, 50000d);
	}

	#region Static members
	private const string ADJ1 = "adj1";
	#endregion
}
