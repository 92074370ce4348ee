/// <summary>
/// Describes a text-warp shape made of two open cubic curves, one across the top and one near the
/// bottom, bent by one adjustment stored under "adj". BuildPath pins that value to 0..56338 and
/// derives every guide from it and the height. Clone copies only that value into a fresh instance,
/// and SetDefaults seeds it with 45977.
/// </summary>
internal class TextCurveUpGeometry : ShapeGeometryBase
{
	public override ShapeKindEnum Kind
	{
		get { return ShapeKindEnum.TextCurveUp; }
	}

	public override CopyableShape Clone()
	{
		TextCurveUpGeometry clone = new TextCurveUpGeometry();
		clone.GetAdjustments().SetValue(ADJ, this.GetAdjustments().GetValue(ADJ));
		return clone;
	}

	public TextCurveUpGeometry()
	{
	}

	internal override GeometryPath BuildPath()
	{
		double width = GetContext().GetSize().GetWidth();
		double height = GetContext().GetSize().GetHeight();
		double adj = GeometryMath.Pin(0d, GetAdjustments().GetValue(ADJ), 56338d);
		// Every guide is a fraction of dy; for example, height 100 at the default gives dy about
		// 46, gd1 about 34.5, gd2 about 57.5 and gd5 about 82.8, which is where the bottom curve
		// ends. It also gives gd6 about 105.7, so the bottom curve's control points sit below the
		// shape.
		double dy = GeometryMath.MulDiv(adj, height, 100000d);
		double gd1 = GeometryMath.MulDiv(dy, 3d, 4d);
		double gd2 = GeometryMath.MulDiv(dy, 5d, 4d);
		double gd3 = GeometryMath.MulDiv(dy, 3d, 8d);
		double gd4 = GeometryMath.MulDiv(dy, 1d, 8d);
		double gd5 = GeometryMath.AddSubtract(height, 0d, gd3);
		double gd6 = GeometryMath.AddSubtract(gd4, height, 0d);
		double y0 = GeometryMath.AddSubtract(0d, dy, 0d);
		double y1 = GeometryMath.AddSubtract(0d, gd1, 0d);
		double y2 = GeometryMath.AddSubtract(0d, gd2, 0d);
		double y5 = GeometryMath.AddSubtract(0d, gd5, 0d);
		double y6 = GeometryMath.AddSubtract(0d, gd6, 0d);
		double x1 = GeometryMath.AddSubtract(0d, width / 3d, 0d);
		double x2 = GeometryMath.AddSubtract(width, 0d, width / 3d);

		GeometryPath path = new GeometryPath(width, height, PathFillMode2.Normal, false, true);
		path.StartFigure();
		path.MoveTo(0d, 0d);
		path.CubicBezierTo(new Point2D2(x1, y1), new Point2D2(x2, y2), new Point2D2(width, y0));
		path.StartFigure();
		path.MoveTo(0d, y5);
		path.CubicBezierTo(new Point2D2(x1, y6), new Point2D2(x2, y6), new Point2D2(width, y5));
		return path;
	}

	protected override void SetDefaults(GeometryContext context)
	{
		context.SetValue(ADJ, 45977d);
	}

	#region Static members
	private const string ADJ = "adj";
	#endregion
}
