/*
 * Draws a curly-brace shape inside the frame's bounds. Quarter arcs at the top, the middle and the
 * bottom are joined by two vertical strokes along x = left + width / 2. Adjust values in
 * 21600-unit space set the arc height and the offset of the middle point, and InitialState picks
 * which way the brace faces. The fill and the outline are drawn separately before the base border
 * step, with anti-aliasing switched on for the drawing and the previous smoothing mode restored
 * afterward.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
internal partial class ShapeFrame : ShapeBase2
{
	internal ShapeFrame(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style)
	{
	}
	internal override void Flush()
	{
		float left = Left;
		float top = Top;
		RectangleF bounds = ShapeContext.GetBounds();
		float width = bounds.Width;
		RectangleF bounds2 = ShapeContext.GetBounds();
		float height = bounds2.Height;
		// The current mode is saved here so it can be restored once everything, the border
		// included, has been drawn.
		SmoothingMode smoothingMode = Canvas2.CalculateGraphicsSmoothingMode();
		Canvas2.SetSmoothingMode(SmoothingMode.AntiAlias);
		RectangleF rect = new RectangleF(left, top, width, height);
		Brush fillBrush = BrushFactory2.CreateBrush(ShapeContext.GetFill(), rect);
		Pen graphicsPen = BrushFactory2.CreatePen(ShapeContext.GetLine());
		float radius = 0f;
		float middle = 0f;
		// radius is the vertical radius of each quarter arc and middle is the distance from top to
		// the brace's point, both scaled from 21600 units to the frame height. With height 216 and
		// adjust values 1800 and 10800, radius is 18 and middle is 108.
		if (ShapeContext.Geometry.AdjustValues.Count == 2)
		{
			radius = height * Convert.ToSingle(((AdjustValue)ShapeContext.Geometry.AdjustValues[0]).GetValue()) / 21600f;
			middle = height * Convert.ToSingle(((AdjustValue)ShapeContext.Geometry.AdjustValues[1]).GetValue()) / 21600f;
		}
		else if (ShapeContext.Geometry.AdjustValues.Count == 1)
		{
			// When there is a single adjust value, its name id decides whether it sets radius
			// (327) or middle (328). The other value keeps its default.
			if (((AdjustValue)ShapeContext.Geometry.AdjustValues[0]).GetNameId() == 327)
			{
				radius = height * Convert.ToSingle(((AdjustValue)ShapeContext.Geometry.AdjustValues[0]).GetValue()) / 21600f;
			}
			else
			{
				radius = height / 10f;
			}
			if (((AdjustValue)ShapeContext.Geometry.AdjustValues[0]).GetNameId() == 328)
			{
				middle = height * Convert.ToSingle(((AdjustValue)ShapeContext.Geometry.AdjustValues[0]).GetValue()) / 21600f;
			}
			else
			{
				middle = 3f * height / 6f;
			}
		}
		else
		{
			// With no adjust values or more than two, the defaults are a tenth of the height for
			// radius and half the height for middle.
			radius = height / 10f;
			middle = 3f * height / 6f;
		}
		switch (ShapeContext.InitialState)
		{
		// States 1 and 2 put the tips at the left corners and the point on the right edge at top +
		// middle, and states 3 and 4 mirror this. Any other state draws nothing, but the border
		// and the smoothing restore below still run.
		case 1:
		case 2:
			if (!ShapeContext.GetFill().IsEmpty())
			{
				// The path joins the six pieces from top to bottom, and CloseFigure adds a
				// straight edge back to the start so the region can be filled.
				GraphicsPath graphicsPath = new GraphicsPath();
				graphicsPath.AddArc(left - width / 2f, top, width, 2f * radius, 270f, 90f);
				graphicsPath.AddLine(left + width / 2f, top + radius, left + width / 2f, top + middle - radius);
				graphicsPath.AddArc(left + width / 2f, top + middle - 2f * radius, width, 2f * radius, 180f, -90f);
				graphicsPath.AddArc(left + width / 2f, top + middle, width, 2f * radius, 270f, -90f);
				graphicsPath.AddLine(left + width / 2f, top + middle + radius, left + width / 2f, top + height - radius);
				graphicsPath.AddArc(left - width / 2f, top + height - 2f * radius, width, 2f * radius, 0f, 90f);
				graphicsPath.CloseFigure();
				Canvas2.FillPath(fillBrush, graphicsPath);
			}
			if (!ShapeContext.GetLine().IsNone())
			{
				// The outline is stroked piece by piece instead of through the path, so the
				// closing edge added for the fill is never drawn.
				Canvas2.DrawArc(graphicsPen, left - width / 2f, top, width, 2f * radius, 270f, 90f);
				Canvas2.DrawArc(graphicsPen, left + width / 2f, top + middle - 2f * radius, width, 2f * radius, 180f, -90f);
				Canvas2.DrawArc(graphicsPen, left + width / 2f, top + middle, width, 2f * radius, 270f, -90f);
				Canvas2.DrawArc(graphicsPen, left - width / 2f, top + height - 2f * radius, width, 2f * radius, 0f, 90f);
				Canvas2.DrawLine(graphicsPen, left + width / 2f, top + radius, left + width / 2f, top + middle - radius);
				Canvas2.DrawLine(graphicsPen, left + width / 2f, top + middle + radius, left + width / 2f, top + height - radius);
			}
			break;
		case 3:
		case 4:
			if (!ShapeContext.GetFill().IsEmpty())
			{
				GraphicsPath graphicsPath2 = new GraphicsPath();
				graphicsPath2.AddArc(left + width / 2f, top, width, 2f * radius, 270f, -90f);
				graphicsPath2.AddLine(left + width / 2f, top + radius, left + width / 2f, top + middle - radius);
				graphicsPath2.AddArc(left - width / 2f, top + middle - 2f * radius, width, 2f * radius, 0f, 90f);
				graphicsPath2.AddArc(left - width / 2f, top + middle, width, 2f * radius, 270f, 90f);
				graphicsPath2.AddLine(left + width / 2f, top + middle + radius, left + width / 2f, top + height - radius);
				graphicsPath2.AddArc(left + width / 2f, top + height - 2f * radius, width, 2f * radius, 180f, -90f);
				graphicsPath2.CloseFigure();
				Canvas2.FillPath(fillBrush, graphicsPath2);
			}
			if (!ShapeContext.GetLine().IsNone())
			{
				Canvas2.DrawArc(graphicsPen, left + width / 2f, top, width, 2f * radius, 270f, -90f);
				Canvas2.DrawArc(graphicsPen, left - width / 2f, top + middle - 2f * radius, width, 2f * radius, 0f, 90f);
				Canvas2.DrawArc(graphicsPen, left - width / 2f, top + middle, width, 2f * radius, 270f, 90f);
				Canvas2.DrawArc(graphicsPen, left + width / 2f, top + height - 2f * radius, width, 2f * radius, 180f, -90f);
				Canvas2.DrawLine(graphicsPen, left + width / 2f, top + radius, left + width / 2f, top + middle - radius);
				Canvas2.DrawLine(graphicsPen, left + width / 2f, top + middle + radius, left + width / 2f, top + height - radius);
			}
			break;
		}
		base.BorderEdge();
		// The mode is restored only after BorderEdge, so the border is drawn anti-aliased too.
		Canvas2.SetSmoothingMode(smoothingMode);
	}
}
