/*
 * Paints a shape whose left and right sides are curly-brace profiles pointing outward, filled as
 * one region but stroked without top or bottom edges, and then has the base class draw the text.
 * The arc radius comes from the first adjustment value scaled to the shorter side.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

class RoundedCornerShape : ShapePainter2
{
	internal RoundedCornerShape(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style) { }

	internal override void Render()
	{
		float num = 0f;
		float num4 = Style.GetLeft();
		float num5 = Style.GetTop();
		float width = Style.GetRectangle().Width;
		float height = Style.GetRectangle().Height;
		Pen pen = LabelLayout3.CreatePen(Style.GetLine());
		if (Style.Adjustments != null && Style.Adjustments.Values.Count > 0)
		{
			num = Convert.ToSingle(Style.Adjustments.Values[0]);
		}
		else
		{
			num = 8333f;
		}
		// The radius is the adjustment in 1/100000 of the shorter side: the default 8333 on a 200
		// by 100 box gives about 8.33. Every arc sits in a square of side 2r.
		float num3 = num * Math.Min(width, height) / 100000f;
		if (!Style.GetFill().IsNone())
		{
			GraphicsPath fillPath = new GraphicsPath();
			// The right brace runs top to bottom with its tip on the right edge at mid-height. The
			// left brace runs bottom to top with its tip on the left edge. CloseFigure joins the
			// two braces into one fill region.
			fillPath.AddArc(num4 + width - 3f * num3, num5, 2f * num3, 2f * num3, 270f, 90f);
			fillPath.AddArc(num4 + width - num3, num5 + height / 2f - 2f * num3, 2f * num3, 2f * num3, 180f, -90f);
			fillPath.AddArc(num4 + width - num3, num5 + height / 2f, 2f * num3, 2f * num3, 270f, -90f);
			fillPath.AddArc(num4 + width - 3f * num3, num5 + height - 2f * num3, 2f * num3, 2f * num3, 0f, 90f);
			fillPath.AddArc(num4 + num3, num5 + height - 2f * num3, 2f * num3, 2f * num3, 90f, 90f);
			fillPath.AddArc(num4 - num3, num5 + height / 2f, 2f * num3, 2f * num3, 0f, -90f);
			fillPath.AddArc(num4 - num3, num5 + height / 2f - 2f * num3, 2f * num3, 2f * num3, 90f, -90f);
			fillPath.AddArc(num4 + num3, num5, 2f * num3, 2f * num3, 180f, 90f);
			fillPath.CloseFigure();
			Brush brush = LabelLayout3.CreatePathBrush(Style.GetFill(), fillPath);
			Graphics.FillPath(brush, fillPath);
		}
		if (!Style.GetLine().IsNone())
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			// Each brace is its own open figure, so unlike the fill the outline draws no line
			// across the top or bottom.
			graphicsPath.StartFigure();
			graphicsPath.AddArc(num4 + width - 3f * num3, num5, 2f * num3, 2f * num3, 270f, 90f);
			graphicsPath.AddArc(num4 + width - num3, num5 + height / 2f - 2f * num3, 2f * num3, 2f * num3, 180f, -90f);
			graphicsPath.AddArc(num4 + width - num3, num5 + height / 2f, 2f * num3, 2f * num3, 270f, -90f);
			graphicsPath.AddArc(num4 + width - 3f * num3, num5 + height - 2f * num3, 2f * num3, 2f * num3, 0f, 90f);
			graphicsPath.StartFigure();
			graphicsPath.AddArc(num4 + num3, num5 + height - 2f * num3, 2f * num3, 2f * num3, 90f, 90f);
			graphicsPath.AddArc(num4 - num3, num5 + height / 2f, 2f * num3, 2f * num3, 0f, -90f);
			graphicsPath.AddArc(num4 - num3, num5 + height / 2f - 2f * num3, 2f * num3, 2f * num3, 90f, -90f);
			graphicsPath.AddArc(num4 + num3, num5, 2f * num3, 2f * num3, 180f, 90f);
			graphicsPath.StartFigure();
			Graphics.DrawPath(pen, graphicsPath);
		}
		base.DrawContent();
	}
}
