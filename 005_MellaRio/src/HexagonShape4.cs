/*
 * Draws a six-sided outline with points at the middle of its left and right edges, and lays text
 * inside it. The path method stores the horizontal inset in a field that DrawContent reads to
 * narrow the text box. DrawContent therefore uses the inset from the last path build, which is
 * zero before any build.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal class HexagonShape4 : ShapePainter2
{
	private float inset;

	internal HexagonShape4(RenderContext2 context, float originX, float originY, ShapeStyle5 style) : base(context, originX, originY, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		if (hex.armr != null)
		{
			if (hex.armr.mmn.Count > 0)
			{
				// The inset is the smaller side times the first value over 100000, defaulting to
				// 0.24. A 200x100 box gets 24, so the top and bottom edges run from x=24 to 176.
				inset = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(hex.armr.mmn[0]) / 100000f;
			}
			else
			{
				inset = Math.Min(bounds.Width, bounds.Height) * 0.24f;
			}
		}
		else
		{
			inset = Math.Min(bounds.Width, bounds.Height) * 0.24f;
		}
		// A non-positive inset falls back to the plain rectangle, which sits at bounds.X/Y rather
		// than at OriginX/OriginY.
		if (0f >= inset)
		{
			graphicsPath.AddRectangle(bounds);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		PointF[] array = new PointF[6];
		array[0] = new PointF(inset + OriginX, OriginY);
		array[1] = new PointF(bounds.Width - inset + OriginX, OriginY);
		array[2] = new PointF(bounds.Width + OriginX, bounds.Height / 2f + OriginY);
		array[3] = new PointF(bounds.Width - inset + OriginX, bounds.Height + OriginY);
		array[4] = new PointF(inset + OriginX, bounds.Height + OriginY);
		array[5] = new PointF(OriginX, bounds.Height / 2f + OriginY);
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[5]);
		graphicsPath.AddLine(array[5], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	internal override void DrawContent()
	{
		RectangleF rectangleF = hex.arnm();
		if (!hex.arno().akxz())
		{
			// Inflating by minus half of akyf on each side shrinks the width and height by akyf.
			rectangleF.Inflate((0f - hex.arno().akyf()) / 2f, (0f - hex.arno().akyf()) / 2f);
		}
		float num = LabelLayout3.LineSpacing(hex.arnp());
		if (hex.arnr() == ShapeKind2.IndentLeft || hex.arnr() == ShapeKind2.IndentBoth)
		{
			rectangleF.X += num;
		}
		else if (hex.arnr() == ShapeKind2.General || hex.arnr() == ShapeKind2.IndentRight)
		{
			rectangleF.Width -= num;
		}
		// The box shifts right by the inset plus aegp and loses twice the inset in width, so it
		// stays between the slanted sides.
		rectangleF.X += (float)hex.armz().aegp() + inset;
		rectangleF.Y += (float)hex.armz().aegr();
		rectangleF.Width -= inset * 2f;
		// A box shorter than hex.arnp().Height grows to that height about its centre: height 10
		// against 16 moves Y up by 3.
		if (rectangleF.Height < (float)hex.arnp().Height)
		{
			float num2 = ((float)hex.arnp().Height - rectangleF.Height) / 2f;
			rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - num2, rectangleF.Width, hex.arnp().Height);
		}
		LabelLayout3.DrawRotatedText(Graphics, hex, rectangleF, hex.arob(), hex.arnv(), hex.arnp(), hex.arnq(), hex.arnr(), hex.arnt());
	}
}
