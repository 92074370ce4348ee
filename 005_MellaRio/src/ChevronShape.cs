/*
 * Outlines a chevron inside a rectangle and lays out its caption. BuildPath takes the notch depth
 * from the first adjustment value scaled by the shorter side, or half that side by default. It
 * draws a right-pointing shape when int_3 is 1 or 2 and a left-pointing one when it is 3 or 4.
 * DrawContent narrows the frame for the outline and, in some text modes, by a side offset, then
 * passes the result to GraphicsHelper.DrawTextBody.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChevronShape : ShapeBase
{
	internal ChevronShape(IGraphicsCanvas canvas, float originX, float originY, DrawingShape shape)
		: base(canvas, originX, originY, shape)
	{
	}

	internal override GraphicsPath BuildPath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float tipDepth = 0f;
		float size = Math.Min(width, height);
		if (class1065_0.hyperlink != null)
		{
			if (class1065_0.hyperlink.arrayList_0.Count > 0)
			{
				tipDepth = size * (Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2);
			}
			else
			{
				tipDepth = size * 0.5f;
			}
		}
		else
		{
			tipDepth = size * 0.5f;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[6];
		int direction = class1065_0.int_3;
		// The uint cast lets one compare match only 1 or 2, because 0 gives −1, which wraps to a
		// huge value. Any direction other than 1 to 4 returns an empty path.
		if ((uint)(direction - 1) <= 1u)
		{
			// With bounds (0,0,100,40) the default depth is 20, which puts the tip at (100,20) and
			// the inner notch at (20,20).
			array[0] = new PointF(x, y);
			array[1] = new PointF(x + width - tipDepth, y);
			array[2] = new PointF(x + width, y + height / 2f);
			array[3] = new PointF(x + width - tipDepth, y + height);
			array[4] = new PointF(x, y + height);
			array[5] = new PointF(x + tipDepth, y + height / 2f);
			graphicsPath.AddPolygon(array);
		}
		else if ((uint)(direction - 3) <= 1u)
		{
			array[0] = new PointF(x + width, y);
			array[1] = new PointF(x + tipDepth, y);
			array[2] = new PointF(x, y + height / 2f);
			array[3] = new PointF(x + tipDepth, y + height);
			array[4] = new PointF(x + width, y + height);
			array[5] = new PointF(x + width - tipDepth, y + height / 2f);
			// The six lines run around the outline and end back at the first point.
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[3]);
			graphicsPath.AddLine(array[3], array[4]);
			graphicsPath.AddLine(array[4], array[5]);
			graphicsPath.AddLine(array[5], array[0]);
		}
		return graphicsPath;
	}

	internal override void DrawContent()
	{
		RectangleF rect = class1065_0.Frame();
		if (!class1065_0.Outline().method_3())
		{
			// Each side moves in by half the outline width, so a line of width 4 takes 2 from
			// every edge.
			rect.Inflate(-(class1065_0.Outline().method_15() / 2f), -(class1065_0.Outline().method_15() / 2f));
		}
		// thirdWidth uses the frame width before any shrinking. With a width of 90 and an em
		// height of 12, the text offset is 12 + 30 = 42.
		float thirdWidth = class1065_0.Frame().Width / 3f;
		float emHeight = GraphicsHelper.GetFontEmHeight(class1065_0.Font());
		// const_7 and const_9 move the text start right by that offset and cut the width by it,
		// while 0 and const_8 only cut the width by it. Other modes keep the rect as it is.
		if (class1065_0.FillMode() != TextAlignment2.const_7)
		{
			if (class1065_0.FillMode() != TextAlignment2.const_9)
			{
				if ((int)class1065_0.FillMode() == 0 || class1065_0.FillMode() == TextAlignment2.const_8)
				{
					rect.Width -= emHeight + thirdWidth;
				}
			}
			else
			{
				rect.X += emHeight + thirdWidth;
				rect.Width -= emHeight + thirdWidth;
			}
		}
		else
		{
			rect.X += emHeight + thirdWidth;
			rect.Width -= emHeight + thirdWidth;
		}
		GraphicsHelper.DrawTextBody(interface83_0, class1065_0, rect, class1065_0.Caption(), class1065_0.Align(), class1065_0.Font(), class1065_0.Color(), class1065_0.FillMode(), class1065_0.LineMode());
	}
}
