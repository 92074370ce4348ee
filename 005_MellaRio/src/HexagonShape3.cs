/*
 * Builds a flat-topped hexagon whose side points sit at half height and whose top and bottom edges
 * are inset from each side by inset. The caption is placed between the inner vertices. CreatePath
 * stores inset in a field that DrawCaption reads, so the path must be built before the caption is
 * drawn; until then inset is 0.
 */
using System;

internal class HexagonShape3 : ShapeBase
{
	private float inset;

	internal HexagonShape3(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
		: base(canvas, x, y, shape)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		// inset scales the shorter side; e.g. bounds of 100 by 60 with no entries give 14.4, so
		// the top edge runs from x 14.4 to 85.6 past float_4.
		if (class1065_0.hyperlink != null)
		{
			if (class1065_0.hyperlink.arrayList_0.Count > 0)
			{
				inset = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2;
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
		// A non-positive inset yields the bounds rectangle at its own X and Y, whereas the hexagon
		// uses float_4 and float_5 with only the bounds size.
		if (inset <= 0f)
		{
			graphicsPath.AddRectangle(bounds);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		System.Drawing.PointF[] points = new System.Drawing.PointF[6];
		points[0] = new System.Drawing.PointF(inset + float_4, float_5);
		points[1] = new System.Drawing.PointF(bounds.Width - inset + float_4, float_5);
		points[2] = new System.Drawing.PointF(bounds.Width + float_4, bounds.Height / 2f + float_5);
		points[3] = new System.Drawing.PointF(bounds.Width - inset + float_4, bounds.Height + float_5);
		points[4] = new System.Drawing.PointF(inset + float_4, bounds.Height + float_5);
		points[5] = new System.Drawing.PointF(float_4, bounds.Height / 2f + float_5);
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	internal override void DrawCaption()
	{
		System.Drawing.RectangleF textBounds = class1065_0.Frame();
		if (!class1065_0.Outline().method_3())
		{
			// The negative inflation trims half the line width from every side, so the box loses
			// one full line width across and down.
			textBounds.Inflate((0f - class1065_0.Outline().method_15()) / 2f, (0f - class1065_0.Outline().method_15()) / 2f);
		}
		float emHeight = GraphicsHelper.GetFontEmHeight(class1065_0.Font());
		if (class1065_0.FillMode() == TextAlignment2.const_7 || class1065_0.FillMode() == TextAlignment2.const_9)
		{
			textBounds.X += emHeight;
		}
		else if (class1065_0.FillMode() == TextAlignment2.const_6 || class1065_0.FillMode() == TextAlignment2.const_8)
		{
			textBounds.Width -= emHeight;
		}
		textBounds.X += (float)class1065_0.Geometry().method_0() + inset;
		textBounds.Y += (float)class1065_0.Geometry().method_2();
		textBounds.Width -= inset * 2f;
		// A box shorter than the font grows to font height around its old centre; e.g. a height of
		// 10 with font 16 moves Y up by 3.
		if (textBounds.Height < class1065_0.Font().Height)
		{
			float shift = ((float)class1065_0.Font().Height - textBounds.Height) / 2f;
			textBounds = new System.Drawing.RectangleF(textBounds.X, textBounds.Y - shift, textBounds.Width, class1065_0.Font().Height);
		}
		GraphicsHelper.DrawTextBody(interface83_0, class1065_0, textBounds, class1065_0.Caption(), class1065_0.Align(), class1065_0.Font(), class1065_0.Color(), class1065_0.FillMode(), class1065_0.LineMode());
	}
}
