/*
 * Builds a wave preset geometry from two adjustments. a1 sets how far the curves sit from the top
 * and bottom edges as a share of height, and a2 shifts them sideways. CreateCopy carries both
 * adjustment values into a new instance. BuildGeometry turns them into two cubic curves, and
 * ApplyDefaults supplies 12500 and 0.
 */
using Spire.Presentation.Collections;

internal class RoundRectPreset : ShapeBase
{
	private const string Adj1Name = "adj1";
	private const string Adj2Name = "adj2";
	public override PresetShapeType PresetId
	{
		get
		{
			return PresetShapeType.Wave;
		}
	}
	public override ShapeNode3 CreateCopy()
	{
		int index = 8;
		RoundRectPreset copy = new RoundRectPreset();
		copy.Adjustments().SetValue(TextLineFormatCollection.DecodeString("", index), this.Adjustments().GetValue(TextLineFormatCollection.DecodeString("", index)));
		copy.Adjustments().SetValue(TextLineFormatCollection.DecodeString("", index), this.Adjustments().GetValue(TextLineFormatCollection.DecodeString("", index)));
		return copy;
	}
	internal override GeometryPath BuildGeometry()
	{
		int index = 17;
		double height = this.Context().Bounds().Height();
		double width = this.Context().Bounds().Width();
		// a1 is held to 0..20000 and a2 to -10000..10000.
		double a1 = GeometryMath2.Pin(0.0, this.Adjustments().GetValue(TextLineFormatCollection.DecodeString("", index)), 20000.0);
		double a2 = GeometryMath2.Pin(-10000.0, this.Adjustments().GetValue(TextLineFormatCollection.DecodeString("", index)), 10000.0);
		double y1 = GeometryMath2.MulDiv(height, a1, 100000.0);
		// The control points sit 10/3 of y1 above and below y1. For example, height 300 and a1
		// 12500 give y1 = 37.5 and dy2 = 125, so y2 = -87.5 and y3 = 162.5.
		double dy2 = GeometryMath2.MulDiv(y1, 10.0, 3.0);
		double y2 = GeometryMath2.AddSub(y1, 0.0, dy2);
		double y3 = GeometryMath2.AddSub(y1, dy2, 0.0);
		double y4 = GeometryMath2.AddSub(height, 0.0, y1);
		double y5 = GeometryMath2.AddSub(y4, 0.0, dy2);
		double y6 = GeometryMath2.AddSub(y4, dy2, 0.0);
		// of2 is width × a2 / 50000. IfElse picks between of2 and 0 for dx2, and in the opposite
		// order for dx5, so only one end of each curve is moved by the offset.
		double of2 = GeometryMath2.MulDiv(width, a2, 50000.0);
		double dx2 = GeometryMath2.IfElse(of2, 0.0, of2);
		double x2 = GeometryMath2.AddSub(0.0, 0.0, dx2);
		double dx5 = GeometryMath2.IfElse(of2, of2, 0.0);
		double x5 = GeometryMath2.AddSub(width, 0.0, dx5);
		// x3 and x4 place the top curve's control points along the span toward x5; x7 and x8 do
		// the same for the bottom curve.
		double dx3 = GeometryMath2.AddDiv(dx2, x5, 3.0);
		double x3 = GeometryMath2.AddSub(x2, dx3, 0.0);
		double x4 = GeometryMath2.AddDiv(x3, x5, 2.0);
		double x6 = GeometryMath2.AddSub(0.0, dx5, 0.0);
		double x10 = GeometryMath2.AddSub(width, dx2, 0.0);
		double x7 = GeometryMath2.AddSub(x6, dx3, 0.0);
		double x8 = GeometryMath2.AddDiv(x7, x10, 2.0);
		GeometryPath path = new GeometryPath(width, height, PathFillMode.Normal, false, true);
		path.StartFigure();
		path.MoveTo(x2, y1);
		path.CubicTo(new Point2D(x3, y2), new Point2D(x4, y3), new Point2D(x5, y1));
		// The bottom wave is a separate figure starting at y4 = height − y1. Neither figure is
		// closed.
		path.StartFigure();
		path.MoveTo(x6, y4);
		path.CubicTo(new Point2D(x7, y5), new Point2D(x8, y6), new Point2D(x10, y4));
		return path;
	}
	protected override void ApplyDefaults(GeometryMath2.GuideCollection guides)
	{
		int index = 8;
		guides.SetValue(TextLineFormatCollection.DecodeString("", index), 12500.0);
		guides.SetValue(TextLineFormatCollection.DecodeString("", index), 0.0);
	}
}
