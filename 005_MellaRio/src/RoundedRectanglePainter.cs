/*
 * Paints shapes with System.Drawing. PaintShape skips empty areas; otherwise it fills a shape's
 * bounds with a brush built from Border2 and then outlines them with Fill2. PaintCell fills the
 * layout's full size and strokes an outline whose rectangle depends on the line width. Its corners
 * are either square or rounded with radius 13, and the rounded ones come from two private path
 * methods that trace the same outline and differ only in stroking versus filling.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal struct RoundedRectanglePainter
{
	public static void PaintShape(RenderContext context, ShapeLayout shape)
	{
		Brush brush = null;
		if (shape.IsEmptyArea())
		{
			return;
		}
		brush = BrushFactory.CreateBrush(shape.Border2(), PathBounds.ToRectangleF(shape.bounds));
		try
		{
			// The brush is disposed in finally, so a failing fill does not leak it.
			context.FillRectangle(brush, shape.bounds);
		}
		finally
		{
			if (brush != null)
			{
				((IDisposable)brush).Dispose();
			}
		}
		// The outline is drawn after the fill so it sits on top.
		ShapeDrawer.DrawRectangle(context, shape.bounds, shape.Fill2());
	}

	public static void PaintCell(RenderContext context, LayoutContext layout)
	{
		float lineWidth = 0f;
		Brush brush = null;
		ValueList lineFormat = layout.GetShapeLayout().Fill2();
		lineWidth = (float)lineFormat.GetWidth().GetValue();
		Size size = layout.GetSize();
		Rectangle rectangle = new Rectangle(0, 0, size.Width, size.Height);
		RectangleF outline;
		// A pen of width 1 or less shrinks the outline by one pixel. A wider pen shifts the origin
		// by half its width, since strokes are centred on the path. A 100 by 50 layout gives
		// 0,0,99,49 at width 1 and 2,2,100,50 at width 4.
		if (lineWidth <= 1f)
		{
			float width = layout.GetWidth() - 1f;
			float height = layout.GetHeight() - 1f;
			outline = new RectangleF(0f, 0f, width, height);
		}
		else
		{
			float width = layout.GetWidth();
			float height = layout.GetHeight();
			outline = new RectangleF(lineWidth / 2f, lineWidth / 2f, width, height);
		}
		// Square corners use the region and segment helpers and return before any rounded path is
		// built.
		if (layout.HasSquareCorners())
		{
			BrushFactory.PaintRegion(context, PathBounds.ToRectangleF(rectangle), layout.GetShapeLayout().Border2());
			ShapeDrawer.DrawStyledSegment(context, outline.X, outline.Y, outline.Width, outline.Height, layout.GetShapeLayout().Fill2());
			return;
		}
		brush = BrushFactory.CreateBrush(layout.GetShapeLayout().Border2(), PathBounds.ToRectangleF(rectangle));
		try
		{
			// The fill covers the integer size rectangle from the origin, not the adjusted
			// outline.
			RoundedRectanglePainter.FillRoundedRectangle(context, brush, (float)rectangle.X, (float)rectangle.Y, (float)rectangle.Width, (float)rectangle.Height, 13f);
		}
		finally
		{
			if (brush != null)
			{
				((IDisposable)brush).Dispose();
			}
		}
		Pen pen = ShapeDrawer.CreatePen(layout.GetShapeLayout().Fill2());
		try
		{
			RoundedRectanglePainter.DrawRoundedRectangle(context, pen, outline.X, outline.Y, outline.Width, outline.Height, 13f);
		}
		finally
		{
			if (pen != null)
			{
				((IDisposable)pen).Dispose();
			}
		}
	}

	/// <summary>
	/// Each corner is a 90-degree arc inside a square twice the radius wide, so radius 13 uses 26
	/// by 26 boxes. GraphicsPath joins each line to the next arc, and CloseFigure joins the last
	/// arc back to the first line.
	/// </summary>
	private static void DrawRoundedRectangle(RenderContext context, Pen pen, float x, float y, float width, float height, float radius)
	{
		using (GraphicsPath graphicsPath = new GraphicsPath())
		{
			graphicsPath.AddLine(x + radius, y, x + width - radius * 2f, y);
			graphicsPath.AddArc(x + width - radius * 2f, y, radius * 2f, radius * 2f, 270f, 90f);
			graphicsPath.AddLine(x + width, y + radius, x + width, y + height - radius * 2f);
			graphicsPath.AddArc(x + width - radius * 2f, y + height - radius * 2f, radius * 2f, radius * 2f, 0f, 90f);
			graphicsPath.AddLine(x + width - radius * 2f, y + height, x + radius, y + height);
			graphicsPath.AddArc(x, y + height - radius * 2f, radius * 2f, radius * 2f, 90f, 90f);
			graphicsPath.AddLine(x, y + height - radius * 2f, x, y + radius);
			graphicsPath.AddArc(x, y, radius * 2f, radius * 2f, 180f, 90f);
			graphicsPath.CloseFigure();
			context.DrawPath(pen, graphicsPath);
		}
	}

	/// <summary>
	/// Traces the same path as DrawRoundedRectangle but fills it.
	/// </summary>
	private static void FillRoundedRectangle(RenderContext context, Brush brush, float x, float y, float width, float height, float radius)
	{
		using (GraphicsPath graphicsPath = new GraphicsPath())
		{
			graphicsPath.AddLine(x + radius, y, x + width - radius * 2f, y);
			graphicsPath.AddArc(x + width - radius * 2f, y, radius * 2f, radius * 2f, 270f, 90f);
			graphicsPath.AddLine(x + width, y + radius, x + width, y + height - radius * 2f);
			graphicsPath.AddArc(x + width - radius * 2f, y + height - radius * 2f, radius * 2f, radius * 2f, 0f, 90f);
			graphicsPath.AddLine(x + width - radius * 2f, y + height, x + radius, y + height);
			graphicsPath.AddArc(x, y + height - radius * 2f, radius * 2f, radius * 2f, 90f, 90f);
			graphicsPath.AddLine(x, y + height - radius * 2f, x, y + radius);
			graphicsPath.AddArc(x, y, radius * 2f, radius * 2f, 180f, 90f);
			graphicsPath.CloseFigure();
			context.FillPath(brush, graphicsPath);
		}
	}
}
