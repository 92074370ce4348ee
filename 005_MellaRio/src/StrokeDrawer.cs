/*
 * Draws lines and rectangle outlines from a TextStyle's border settings and offers
 * point-in-rectangle tests. Every drawing overload widens its geometry to float and ends in
 * DrawLineSegment or the float DrawRectangle. Those return without drawing when the style has no
 * line; otherwise they build a pen through CreatePen and dispose of it after the single draw call,
 * even if drawing throws. CreatePen turns the border's pattern and weight into a GDI+ pen.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal struct StrokeDrawer
{
	public static void DrawLineSegment(RenderContext context, float x1, float y1, float x2, float y2,
		TextStyle style)
	{
		Pen pen;

		if (!style.HasLine())
			return;
		pen = CreatePen(style);
		try
		{
			context.DrawLine(pen, x1, y1, x2, y2);
		}
		finally
		{
			pen.Dispose();
		}
	}

	public static void DrawLine(RenderContext context, PointF start, PointF end, TextStyle style)
	{
		DrawLineSegment(context, start.X, start.Y, end.X, end.Y, style);
	}

	public static void DrawRectangle(RenderContext context, RectangleF rect, TextStyle style)
	{
		DrawRectangle(context, rect.X, rect.Y, rect.Width, rect.Height, style);
	}

	public static bool ContainsPoint(PointF point, RectangleF rect)
	{
		if (point.X < rect.X || point.X > rect.Right || point.Y < rect.Y || point.Y > rect.Bottom)
			return true;
		return false;
	}

	public static void DrawRectangle(RenderContext context, float x, float y, float width, float height,
		TextStyle style)
	{
		Pen pen;

		if (!style.HasLine())
			return;
		pen = CreatePen(style);
		try
		{
			context.DrawRectangle(pen, x, y, width, height);
		}
		finally
		{
			pen.Dispose();
		}
	}

	/// <summary>
	/// Starts from a pen in the border's fore color and weight; the pattern then either sets a dash
	/// array on it or replaces it.
	/// </summary>
	public static Pen CreatePen(TextStyle style)
	{
		// The weight is compared exactly against 1, 2 and 3, so a weight such as 1.5 matches none
		// of them and a dashed pattern is left as DashStyle.Custom with no array assigned here.
		float p = (float)style.Border.LineWeight;
		Pen pen = new Pen(style.Border.ForeColor, p);
		switch (style.Border.Pattern)
		{
			case BlendMode.Solid:
				pen.DashStyle = DashStyle.Solid;
				break;
			case BlendMode.Dash:
				// In GDI+, DashPattern entries are multiples of the pen width, so weight 1 gives a
				// 19-unit dash and a 5-unit gap, while weights 2 and 3 share 7 on, 4 off.
				pen.DashStyle = DashStyle.Custom;
				if (p == 1)
					pen.DashPattern = new float[2] { 19, 5 };
				else if (p == 2)
					pen.DashPattern = new float[2] { 7, 4 };
				else if (p == 3)
					pen.DashPattern = new float[2] { 7, 4 };
				break;
			case BlendMode.Dot:
				pen.DashStyle = DashStyle.Custom;
				if (p == 1)
					pen.DashPattern = new float[2] { 3, 3 };
				else if (p == 2)
					pen.DashPattern = new float[2] { 2, 4 };
				else if (p == 3)
					pen.DashPattern = new float[2] { 2, 4 };
				break;
			case BlendMode.DashDot:
				pen.DashStyle = DashStyle.Custom;
				// Arrays alternate dash and gap lengths: weight 1 gives 9 on, 6 off, 3 on, 6 off.
				if (p == 1)
					pen.DashPattern = new float[4] { 9, 6, 3, 6 };
				else if (p == 2)
					pen.DashPattern = new float[4] { 7, 4, 2, 4 };
				else if (p == 3)
					pen.DashPattern = new float[4] { 7, 4, 2, 4 };
				break;
			case BlendMode.DashDotDot:
				pen.DashStyle = DashStyle.Custom;
				if (p == 1)
					pen.DashPattern = new float[6] { 9, 3, 3, 3, 3, 3 };
				else if (p == 2)
					pen.DashPattern = new float[6] { 7, 4, 2, 4, 2, 4 };
				else if (p == 3)
					pen.DashPattern = new float[6] { 7, 4, 2, 4, 2, 4 };
				break;
			// The three gray patterns build a new pen on a black-on-white hatch brush of 70, 50 or
			// 25 percent, so the border's fore color does not apply to them.
			case BlendMode.DarkGray:
				{
					Color foreColor = Color.Black;
					Color backColor = Color.White;
					Brush brush = new HatchBrush(HatchStyle.Percent70,
						foreColor, backColor);
					pen = new Pen(brush, p);
				}
				break;
			case BlendMode.MediumGray:
				{
					Color foreColor = Color.Black;
					Color backColor = Color.White;
					Brush brush = new HatchBrush(HatchStyle.Percent50,
						foreColor, backColor);
					pen = new Pen(brush, p);
				}
				break;
			case BlendMode.LightGray:
				{
					Color foreColor = Color.Black;
					Color backColor = Color.White;
					Brush brush = new HatchBrush(HatchStyle.Percent25,
						foreColor, backColor);
					pen = new Pen(brush, p);
				}
				break;
			// Unrecognised patterns fall back to a solid line.
			default:
				pen.DashStyle = DashStyle.Solid;
				break;
		}
		return pen;
	}

	public static void DrawLine(RenderContext context, Point start, Point end, TextStyle style)
	{
		PointF startF = new PointF(start.X, start.Y);
		PointF endF = new PointF(end.X, end.Y);
		DrawLine(context, startF, endF, style);
	}

	public static void DrawRectangle(RenderContext context, Rectangle rect, TextStyle style)
	{
		RectangleF rectF = new RectangleF(rect.X, rect.Y, rect.Width,
			rect.Height);
		DrawRectangle(context, rectF, style);
	}

	/// <summary>
	/// Integer points and rectangles are widened to float and tested by the PointF/RectangleF
	/// overload, so all four variants share one boundary rule.
	/// </summary>
	public static bool ContainsPoint(Point point, Rectangle rect)
	{
		PointF pointF = new PointF(point.X, point.Y);
		RectangleF rectF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
		return ContainsPoint(pointF, rectF);
	}

	public static bool ContainsPoint(PointF point, Rectangle rect)
	{
		RectangleF rectF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
		return ContainsPoint(point, rectF);
	}

	public static bool ContainsPoint(Point point, RectangleF rect)
	{
		PointF pointF = new PointF(point.X, point.Y);
		return ContainsPoint(pointF, rect);
	}
}
