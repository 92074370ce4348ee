/*
 * Supplies the outline of a four-sided shape that fills its bounds except for one corner, which is
 * moved vertically inward by 20% of the height; Style.Orientation picks which corner.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

class CutCornerShape2 : ShapePainter2
{
	internal CutCornerShape2(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style) { }

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float X = bounds.X;
		float Y = bounds.Y;
		float Width = bounds.Width;
		float Height = bounds.Height;
		PointF[] array = new PointF[4];
		// Points run clockwise from the top-left. For bounds (0,0,100,50), case 3 lifts the
		// bottom-right corner to (100,40) and case 1 drops the top-left to (0,10). Any other
		// orientation leaves all four points at the origin.
		switch (Style.Orientation)
		{
		case 3:
			array[0] = new PointF(X, Y);
			array[1] = new PointF(X + Width, Y);
			array[2] = new PointF(X + Width, Y + 0.8f * Height);
			array[3] = new PointF(X, Y + Height);
			break;
		case 2:
			array[0] = new PointF(X, Y);
			array[1] = new PointF(X + Width, Y);
			array[2] = new PointF(X + Width, Y + Height);
			array[3] = new PointF(X, Y + 0.8f * Height);
			break;
		case 1:
			array[0] = new PointF(X, Y + 0.2f * bounds.Height);
			array[1] = new PointF(X + Width, Y);
			array[2] = new PointF(X + Width, Y + Height);
			array[3] = new PointF(X, Y + Height);
			break;
		case 4:
			array[0] = new PointF(X, Y);
			array[1] = new PointF(X + Width, Y + 0.2f * Height);
			array[2] = new PointF(X + Width, Y + Height);
			array[3] = new PointF(X, Y + Height);
			break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
