/// <summary>
/// Builds the outline of a four-pointed star that fills the shape's width and height. BuildPath
/// reads the size from the context, pins the single adjustment to 0..50000 and derives the inner
/// vertices from it, while SetDefaults seeds that adjustment with 12500. The path alternates
/// between the four edge midpoints and four inner points, and the text box is the rectangle those
/// inner points span.
/// </summary>
internal class FourPointStarGeometry : PresetShapeBuilder
{
	public FourPointStarGeometry(RenderContext context) : base(context)
	{
	}

	public override PresetShapeKind Kind
	{
		get { return PresetShapeKind.FourPointStar; }
	}

	public override Slide2 BuildPath()
	{
		double width = GetContext().GetSize().GetWidth();
		double height = GetContext().GetSize().GetHeight();
		double adj = GeometryMath.Pin(0d, GetAdjustments().GetValue(ADJ1), 50000d);
		// The inner radius on each axis is half that side scaled by adj/50000; for example, width
		// 200 at the default 12500 gives 100 × 12500 / 50000 = 25.
		double innerWidth = GeometryMath.MulDiv(width / 2d, adj, 50000d);
		double innerHeight = GeometryMath.MulDiv(height / 2d, adj, 50000d);
		double dx = GeometryMath.Cos(innerWidth, 2700000d);
		double dy = GeometryMath.Sin(innerHeight, 2700000d);
		double x1 = GeometryMath.AddSubtract(width / 2d, 0d, dx);
		double x2 = GeometryMath.AddSubtract(width / 2d, dx, 0d);
		double y1 = GeometryMath.AddSubtract(height / 2d, 0d, dy);
		double y2 = GeometryMath.AddSubtract(height / 2d, dy, 0d);

		Slide2 path = new Slide2(GetContext());
		path.NewPath(width, height, PathFillMode2.Normal, false, true);
		path.MoveTo(0d, height / 2d);
		path.LineTo(x1, y1);
		path.LineTo(width / 2d, 0d);
		path.LineTo(x2, y1);
		path.LineTo(width, height / 2d);
		path.LineTo(x2, y2);
		path.LineTo(width / 2d, height);
		path.LineTo(x1, y2);
		path.Close();
		path.SetTextRectangle(new GuideRect(x1, y1, x2, y2));
		return path;
	}

	protected override void SetDefaults(GeometryContext context)
	{
		context.SetValue(ADJ1, 12500d);
	}

	#region Static members
	private const string ADJ1 = "adj1";
	#endregion
}
