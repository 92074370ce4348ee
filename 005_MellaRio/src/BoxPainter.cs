/*
 * Paints a background rectangle and a chart's outer frame on an IGraphicsCanvas, taking fills from
 * BrushFactory2 and outlines from LineRenderer. PaintFrame derives the frame rectangle from the
 * border width, then draws square corners or, through the two private helpers that trace one
 * shared path, corners of radius 13.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal struct BoxPainter
{
	public static void PaintBackground(IGraphicsCanvas canvas, BackgroundInfo background)
	{
		if (!background.method_22())
		{
			using (Brush brush = BrushFactory2.smethod_1(background.method_2(), FontFamilyResolver.smethod_6(background.rectangle_0)))
			{
				canvas.FillRectangle(brush, background.rectangle_0);
			}
			LineRenderer.smethod_7(canvas, background.rectangle_0, background.method_3());
		}
	}

	public static void PaintFrame(IGraphicsCanvas canvas, ChartModel chart)
	{
		float borderWidth = (float)chart.method_3().method_3().__n4ce403afbd5b097e9c40c948().imethod_0();
		Size chartSize = chart.__n2db15547eafb6261bac58c0a();
		Rectangle bounds = new Rectangle(0, 0, chartSize.Width, chartSize.Height);
		float width;
		float height;
		RectangleF frame;
		// A border of 1 or less keeps the frame at the origin one unit smaller; thicker borders
		// are offset by half their width because a pen is centred on its path, e.g. width 4 starts
		// the frame at (2, 2).
		if (borderWidth <= 1f)
		{
			width = chart.__n978b63399f0c1b0421ab4d4b() - 1;
			height = chart.__nde1d977e385a8f47558e30b5() - 1;
			frame = new RectangleF(0f, 0f, width, height);
		}
		else
		{
			width = chart.__n978b63399f0c1b0421ab4d4b();
			height = chart.__nde1d977e385a8f47558e30b5();
			frame = new RectangleF(borderWidth / 2f, borderWidth / 2f, width, height);
		}
		// With this chart flag set, square-cornered shapes are drawn and the method returns before
		// any rounded drawing.
		if (chart.__ne1a92c6ab2d511ae2732f2a2())
		{
			BrushFactory2.smethod_0(canvas, FontFamilyResolver.smethod_6(bounds), chart.method_3().method_2());
			LineRenderer.smethod_4(canvas, frame.X, frame.Y, frame.Width, frame.Height, chart.method_3().method_3());
			return;
		}
		// The fill covers the full chart bounds, while the outline uses the frame rectangle
		// computed above.
		using (Brush brush = BrushFactory2.smethod_1(chart.method_3().method_2(), FontFamilyResolver.smethod_6(bounds)))
		{
			FillRoundedRectangle(canvas, brush, bounds.X, bounds.Y, bounds.Width, bounds.Height, 13f);
		}
		using Pen pen = LineRenderer.smethod_5(chart.method_3().method_3());
		DrawRoundedRectangle(canvas, pen, frame.X, frame.Y, frame.Width, frame.Height, 13f);
	}

	private static void DrawRoundedRectangle(IGraphicsCanvas canvas, Pen pen, float x, float y, float width, float height, float radius)
	{
		// The path runs clockwise from the top edge, each side followed by a quarter arc of
		// diameter radius * 2; for x 0, width 100 and radius 13 the top-right arc's box spans x 74
		// to 100.
		GraphicsPath p = new GraphicsPath();
		p.AddLine(x + radius, y, x + width - radius * 2f, y);
		p.AddArc(x + width - radius * 2f, y, radius * 2f, radius * 2f, 270f, 90f);
		p.AddLine(x + width, y + radius, x + width, y + height - radius * 2f);
		p.AddArc(x + width - radius * 2f, y + height - radius * 2f, radius * 2f, radius * 2f, 0f, 90f);
		p.AddLine(x + width - radius * 2f, y + height, x + radius, y + height);
		p.AddArc(x, y + height - radius * 2f, radius * 2f, radius * 2f, 90f, 90f);
		p.AddLine(x, y + height - radius * 2f, x, y + radius);
		p.AddArc(x, y, radius * 2f, radius * 2f, 180f, 90f);
		p.CloseFigure();
		canvas.DrawPathSimple(pen, p);
	}

	/// <summary>
	/// Builds the same path as DrawRoundedRectangle, but fills it instead of stroking it.
	/// </summary>
	private static void FillRoundedRectangle(IGraphicsCanvas canvas, Brush brush, float x, float y, float width, float height, float radius)
	{
		GraphicsPath p = new GraphicsPath();
		p.AddLine(x + radius, y, x + width - radius * 2f, y);
		p.AddArc(x + width - radius * 2f, y, radius * 2f, radius * 2f, 270f, 90f);
		p.AddLine(x + width, y + radius, x + width, y + height - radius * 2f);
		p.AddArc(x + width - radius * 2f, y + height - radius * 2f, radius * 2f, radius * 2f, 0f, 90f);
		p.AddLine(x + width - radius * 2f, y + height, x + radius, y + height);
		p.AddArc(x, y + height - radius * 2f, radius * 2f, radius * 2f, 90f, 90f);
		p.AddLine(x, y + height - radius * 2f, x, y + radius);
		p.AddArc(x, y, radius * 2f, radius * 2f, 180f, 90f);
		p.CloseFigure();
		canvas.FillPath(brush, p);
	}
}
