/*
 * Builds a rectangle outline with one corner cut off by a straight diagonal, chosen by the style's
 * variant, and draws the style's text over it. BuildPath only makes geometry, while DrawContent
 * places the label from the painter's origin.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChamferedShape2 : ShapePainter2
{
	internal ChamferedShape2(RenderContext2 A_0, float A_1, float A_2, ShapeStyle5 A_3) : base(A_0, A_1, A_2, A_3)
	{
	}

	internal override GraphicsPath BuildPath(RectangleF A_0)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float num = 0f;
		if (Style.Adjustments != null && Style.Adjustments.Values.Count > 0)
		{
			// The cut is the adjustment in 1/100000 of the shorter side: a 200 by 100 box with
			// value 25000 gives 100 * 25000 / 100000 = 25.
			num = Math.Min(A_0.Width, A_0.Height) * Convert.ToSingle(Style.Adjustments.Values[0]) / 100000f;
		}
		else
		{
			// Without adjustments the cut is 16% of the shorter side, 16 on a 200 by 100 box.
			num = Math.Min(A_0.Width, A_0.Height) * 0.16f;
		}
		// A zero or negative cut gives a plain rectangle instead of a five-point outline.
		if (num <= 0f)
		{
			graphicsPath.AddRectangle(A_0);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// Points run clockwise from the top-left; variants 1 to 4 cut the top-right, bottom-right,
		// bottom-left and top-left corner, each by num along both adjoining edges.
		PointF[] array = new PointF[5];
		switch (Style.Variant)
		{
		case 1:
			array[0] = new PointF(A_0.X, A_0.Y);
			array[1] = new PointF(A_0.Right - num, A_0.Y);
			array[2] = new PointF(A_0.Right, num + A_0.Y);
			array[3] = new PointF(A_0.Right, A_0.Bottom);
			array[4] = new PointF(A_0.X, A_0.Bottom);
			break;
		case 2:
			array[0] = new PointF(A_0.X, A_0.Y);
			array[1] = new PointF(A_0.Right, A_0.Y);
			array[2] = new PointF(A_0.Right, A_0.Bottom - num);
			array[3] = new PointF(A_0.Right - num, A_0.Bottom);
			array[4] = new PointF(A_0.X, A_0.Bottom);
			break;
		case 3:
			array[0] = new PointF(A_0.X, A_0.Y);
			array[1] = new PointF(A_0.Right, A_0.Y);
			array[2] = new PointF(A_0.Right, A_0.Bottom);
			array[3] = new PointF(num + A_0.X, A_0.Bottom);
			array[4] = new PointF(A_0.X, A_0.Bottom - num);
			break;
		case 4:
			array[0] = new PointF(num + A_0.X, A_0.Y);
			array[1] = new PointF(A_0.Right, A_0.Y);
			array[2] = new PointF(A_0.Right, A_0.Bottom);
			array[3] = new PointF(A_0.X, A_0.Bottom);
			array[4] = new PointF(A_0.X, num + A_0.Y);
			break;
		}
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	internal override void DrawContent()
	{
		// The text box starts 10 units right of the origin and is sized by the style, not by the
		// shape bounds.
		RectangleF layout = new RectangleF(OriginX + 10f, OriginY, Style.GetTextSize().Width, Style.GetTextSize().Height);
		LabelLayout3.DrawRotatedText(Graphics, Style, layout, Style.GetText(), Style.GetTextRotation(), Style.GetFont(), Style.GetTextColor(), Style.GetHorizontalAlignment(), Style.GetVerticalAlignment());
	}
}
