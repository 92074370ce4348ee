/*
 * Static helpers that build a GDI+ pen from a ValueList style and draw lines or rectangle outlines
 * on a RenderContext. Any style that reports itself invisible is skipped. The Point and Rectangle
 * overloads only convert integer coordinates to float and forward, so all drawing passes through
 * DrawPenSegment or DrawStyledSegment, which make and dispose one pen per call. The ContainsPoint
 * overloads forward the same way to a single float test.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
internal struct ShapeDrawer
{
	public static void DrawPenSegment(RenderContext context, float x1, float y1, float x2, float y2, ValueList style)
	{
		if (style.IsVisible())
		{
			// The pen from CreatePen is disposed right after this one draw, and any other caller
			// of CreatePen owns and disposes the pen it gets.
			using (Pen pen = CreatePen(style))
			{
				context.DrawLine(pen, x1, y1, x2, y2);
			}
		}
	}

	public static void DrawLine(RenderContext context, PointF start, PointF end, ValueList style)
	{
		DrawPenSegment(context, start.X, start.Y, end.X, end.Y, style);
	}

	public static void DrawRectangle(RenderContext context, RectangleF rect, ValueList style)
	{
		DrawStyledSegment(context, rect.X, rect.Y, rect.Width, rect.Height, style);
	}

	/// <summary>
	/// Returns true when the point lies outside the rectangle: left of it, right of it, above it or
	/// below it. A point exactly on an edge returns false. For example, against (0,0,10,10) the
	/// point (5,5) gives false and (11,5) gives true.
	/// </summary>
	public static bool ContainsPoint(PointF point, RectangleF rect)
	{
		if (point.X < rect.X | point.X > rect.Right)
		{
			return true;
		}
		if (point.Y < rect.Y)
		{
			return true;
		}
		return point.Y > rect.Bottom;
	}

	public static void DrawStyledSegment(RenderContext context, float x, float y, float width, float height, ValueList style)
	{
		if (style.IsVisible())
		{
			using (Pen pen = CreatePen(style))
			{
				context.DrawRectangle(pen, x, y, width, height);
			}
		}
	}

	/// <summary>
	/// Width and color come from the style. The dash kind then picks a custom dash pattern, or for
	/// the three gray kinds replaces the pen with one painted by a black-on-white hatch brush,
	/// which ignores the style's color.
	/// </summary>
	public static Pen CreatePen(ValueList style)
	{
		float width = (float)style.GetLineFormat().GetWidth();
		Pen pen = new Pen(style.GetColor(), width);
		switch (style.GetLineFormat().GetDashKind())
		{
		case AlignmentMode.Solid:
			pen.DashStyle = DashStyle.Solid;
			break;
		case AlignmentMode.Dash:
			// GDI+ multiplies dash pattern entries by the pen width, so width 2 with {7, 4} gives
			// 14-pixel dashes and 8-pixel gaps. Widths 2 and 3 share the same entries here.
			pen.DashStyle = DashStyle.Custom;
			if (width == 1f)
			{
				pen.DashPattern = new float[2] { 19f, 5f };
			}
			else if (width == 2f)
			{
				pen.DashPattern = new float[2] { 7f, 4f };
			}
			else if (width == 3f)
			{
				pen.DashPattern = new float[2] { 7f, 4f };
			}
			break;
		case AlignmentMode.Dot:
			pen.DashStyle = DashStyle.Custom;
			if (width == 1f)
			{
				pen.DashPattern = new float[2] { 3f, 3f };
			}
			else if (width == 2f)
			{
				pen.DashPattern = new float[2] { 2f, 4f };
			}
			else if (width == 3f)
			{
				pen.DashPattern = new float[2] { 2f, 4f };
			}
			break;
		case AlignmentMode.DashDot:
			pen.DashStyle = DashStyle.Custom;
			if (width == 1f)
			{
				pen.DashPattern = new float[4] { 9f, 6f, 3f, 6f };
			}
			else if (width == 2f)
			{
				pen.DashPattern = new float[4] { 7f, 4f, 2f, 4f };
			}
			else if (width == 3f)
			{
				pen.DashPattern = new float[4] { 7f, 4f, 2f, 4f };
			}
			break;
		case AlignmentMode.DashDotDot:
			pen.DashStyle = DashStyle.Custom;
			if (width == 1f)
			{
				pen.DashPattern = new float[6] { 9f, 3f, 3f, 3f, 3f, 3f };
			}
			else if (width == 2f)
			{
				pen.DashPattern = new float[6] { 7f, 4f, 2f, 4f, 2f, 4f };
			}
			else if (width == 3f)
			{
				pen.DashPattern = new float[6] { 7f, 4f, 2f, 4f, 2f, 4f };
			}
			break;
		// The hatch percentage sets the gray level: 70, 50 and 25 percent for the dark, medium and
		// light kinds.
		case AlignmentMode.DarkGray:
		{
			Color color = Color.Black;
			Color color2 = Color.White;
			HatchBrush brush = new HatchBrush(HatchStyle.Percent70, color, color2);
			pen = new Pen(brush, width);
			break;
		}
		case AlignmentMode.MediumGray:
		{
			Color foreColor = Color.Black;
			Color backColor = Color.White;
			HatchBrush brush2 = new HatchBrush(HatchStyle.Percent50, foreColor, backColor);
			pen = new Pen(brush2, width);
			break;
		}
		case AlignmentMode.LightGray:
		{
			Color foreColor2 = Color.Black;
			Color backColor2 = Color.White;
			HatchBrush brush3 = new HatchBrush(HatchStyle.Percent25, foreColor2, backColor2);
			pen = new Pen(brush3, width);
			break;
		}
		// Dash kinds not listed above fall back to a solid line.
		default:
			pen.DashStyle = DashStyle.Solid;
			break;
		}
		return pen;
	}

	public static void DrawLine(RenderContext context, Point start, Point end, ValueList style)
	{
		// Integer points convert exactly to float, so this overload draws the same line as the
		// PointF one.
		PointF pointF = new PointF(start.X, start.Y);
		PointF pointF2 = new PointF(end.X, end.Y);
		DrawLine(context, pointF, pointF2, style);
	}

	public static void DrawRectangle(RenderContext context, Rectangle rect, ValueList style)
	{
		RectangleF rectangleF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
		DrawRectangle(context, rectangleF, style);
	}

	public static bool ContainsPoint(Point point, Rectangle rect)
	{
		PointF pointF = new PointF(point.X, point.Y);
		RectangleF rectangleF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
		return ContainsPoint(pointF, rectangleF);
	}

	public static bool ContainsPoint(PointF point, Rectangle rect)
	{
		RectangleF rectangleF = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
		return ContainsPoint(point, rectangleF);
	}

	public static bool ContainsPoint(Point point, RectangleF rect)
	{
		PointF pointF = new PointF(point.X, point.Y);
		return ContainsPoint(pointF, rect);
	}
}
