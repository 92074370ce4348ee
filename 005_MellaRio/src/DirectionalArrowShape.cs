/*
 * Builds the nine-point GraphicsPath of an L-shaped arrow: a triangular head, a shaft, and a leg
 * at right angles whose thickness equals the shaft's. CreatePath derives three measures from up to
 * three adjustment parameters or from fixed ratios of the bounds, and computes thickness, head
 * half-width and offset from them. element.zoom then selects one of four mirrored point layouts.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DirectionalArrowShape : ShapeBase2
{
	internal DirectionalArrowShape(IGraphicsCanvas canvas, float x, float y, DiagramElement element) : base(canvas, x, y, element)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float num = bounds.X;
		float num2 = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float num3 = 0f;
		float num4 = 0f;
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		// Three parameters map in order to num6, num7 and num8; two map to num7 and num8; one maps
		// to num6. Any other count, including more than three, uses only the fixed ratios.
		if (element.Controller.Adjustments.Count == 3)
		{
			num6 = width * (Convert.ToSingle(((ShapeParameter)element.Controller.Adjustments[0]).GetValue()) / scale);
			num7 = width * Convert.ToSingle(((ShapeParameter)element.Controller.Adjustments[1]).GetValue()) / scale;
			num8 = height * Convert.ToSingle(((ShapeParameter)element.Controller.Adjustments[2]).GetValue()) / scale;
		}
		else if (element.Controller.Adjustments.Count == 2)
		{
			num6 = width * 0.41351852f;
			num7 = width * Convert.ToSingle(((ShapeParameter)element.Controller.Adjustments[0]).GetValue()) / scale;
			num8 = height * Convert.ToSingle(((ShapeParameter)element.Controller.Adjustments[1]).GetValue()) / scale;
		}
		else if (element.Controller.Adjustments.Count == 1)
		{
			num6 = width * (Convert.ToSingle(((ShapeParameter)element.Controller.Adjustments[0]).GetValue()) / scale);
			num7 = width * 0.8565278f;
			num8 = height * 0.33185184f;
		}
		else
		{
			num6 = width * 0.41351852f;
			num7 = width * 0.8565278f;
			num8 = height * 0.33185184f;
		}
		// num3 is the shaft and leg thickness. With defaults and a 100 by 100 box, num6 = 41.35
		// and num7 = 85.65, so num3 = 100 - 41.35 - 2 * 14.35 ≈ 29.95.
		num3 = width - num6 - 2f * (width - num7);
		// num4 is the head's half-width, 14.35 + 14.98 ≈ 29.32 in that example, and num5 is the
		// head height, 33.19 there.
		num4 = width - num7 + num3 / 2f;
		num5 = num8;
		GraphicsPath graphicsPath = new GraphicsPath();
		// Simplifies to width - num7 (14.35 in the example), the gap between the head's outer edge
		// and the shaft.
		float num9 = num4 - num3 / 2f;
		PointF[] array = new PointF[9];
		// Case 1 puts the head at the top right, pointing up, with the leg along the bottom; case
		// 2 mirrors it vertically, case 4 horizontally and case 3 both ways. Any other zoom leaves
		// all nine points at (0, 0).
		switch (element.zoom)
		{
			case 1:
				array[0] = new PointF(num + (width - 2f * num4), num2 + num5);
				array[1] = new PointF(num + (width - num4), num2);
				array[2] = new PointF(num + width, num2 + num5);
				array[3] = new PointF(num + (width - num9), num2 + num5);
				array[4] = new PointF(num + (width - num9), num2 + height);
				array[5] = new PointF(num, num2 + height);
				array[6] = new PointF(num, num2 + (height - num3));
				array[7] = new PointF(num + (width - num3 - num9), num2 + (height - num3));
				array[8] = new PointF(num + (width - num3 - num9), num2 + num5);
				break;
			case 2:
				array[0] = new PointF(num + (width - 2f * num4), num2 + height - num5);
				array[1] = new PointF(num + (width - num4), num2 + height);
				array[2] = new PointF(num + width, num2 + height - num5);
				array[3] = new PointF(num + (width - num9), num2 + height - num5);
				array[4] = new PointF(num + (width - num9), num2);
				array[5] = new PointF(num, num2);
				array[6] = new PointF(num, num2 + num3);
				array[7] = new PointF(num + (width - num3 - num9), num2 + num3);
				array[8] = new PointF(num + (width - num3 - num9), num2 + height - num5);
				break;
			case 3:
				array[0] = new PointF(num + 2f * num4, num2 + height - num5);
				array[1] = new PointF(num + num4, num2 + height);
				array[2] = new PointF(num, num2 + height - num5);
				array[3] = new PointF(num + num9, num2 + height - num5);
				array[4] = new PointF(num + num9, num2);
				array[5] = new PointF(num + width, num2);
				array[6] = new PointF(num + width, num2 + num3);
				array[7] = new PointF(num + num3 + num9, num2 + num3);
				array[8] = new PointF(num + num3 + num9, num2 + height - num5);
				break;
			case 4:
				array[0] = new PointF(num + 2f * num4, num2 + num5);
				array[1] = new PointF(num + num4, num2);
				array[2] = new PointF(num, num2 + num5);
				array[3] = new PointF(num + num9, num2 + num5);
				array[4] = new PointF(num + num9, num2 + height);
				array[5] = new PointF(num + width, num2 + height);
				array[6] = new PointF(num + width, num2 + height - num3);
				array[7] = new PointF(num + num3 + num9, num2 + height - num3);
				array[8] = new PointF(num + num3 + num9, num2 + num5);
				break;
		}
		// AddPolygon closes the figure from array[8] back to array[0].
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
