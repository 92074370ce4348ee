/*
 * Builds a 17-point polygon: a horizontal double-headed arrow along one edge of the bounds, plus a
 * vertical shaft running from its middle to a third head at the opposite edge.
 * BuildPointedBlockPath takes three sizes (headInset, shaftInset and headSpan) from the parameter
 * list on Parent.Controller or from built-in fractions, and derives depths, widths and offsets
 * from them. Parent.zoom then decides where the horizontal arrow goes. Values 2 or 3 place it at
 * the top with the third head pointing down, and values 1 or 4 place it at the bottom with that
 * head pointing up.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PointedBlockGeometry : ShapeBase2
{
	internal PointedBlockGeometry(IGraphicsCanvas canvas, float x, float y, DiagramElement parent)
		: base(canvas, x, y, parent)
	{
	}

	internal override GraphicsPath BuildPointedBlockPath(RectangleF bounds)
	{
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float shaftWidth = 0f;
		float headCenter = 0f;
		float headInset = 0f;
		float shaftInset = 0f;
		float headSpan = 0f;
		// One parameter is matched by code: 327 sets headInset, 328 sets shaftInset, and any other
		// code sets headSpan. Two parameters are matched as ascending code pairs, and three are
		// read by position. Other counts keep the built-in fractions.
		switch (Parent.Controller.arrayList_0.Count)
		{
		default:
			// For a 200 by 100 box, the built-in fractions give headInset 59.67, shaftInset 80.19
			// and headSpan 28.80, the numbers traced below.
			headInset = width * 0.29833335f;
			shaftInset = width * 0.40097222f;
			headSpan = height * 0.28800926f;
			break;
		case 1:
			if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327)
			{
				headInset = width * (Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
				shaftInset = width * 0.40097222f;
				headSpan = height * 0.28800926f;
			}
			else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 328)
			{
				headInset = width * 0.29833335f;
				shaftInset = width * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2;
				headSpan = height * 0.28800926f;
			}
			else
			{
				headInset = width * 0.29833335f;
				shaftInset = width * 0.40097222f;
				headSpan = height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2;
			}
			break;
		case 2:
			if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327 && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 328)
			{
				headInset = width * (Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
				shaftInset = width * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
				headSpan = height * 0.28800926f;
			}
			else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 327 && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 329)
			{
				headInset = width * (Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
				shaftInset = width * 0.40097222f;
				headSpan = height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
			}
			else if (((ShapeParameter)Parent.Controller.arrayList_0[0]).method_2() == 328 && ((ShapeParameter)Parent.Controller.arrayList_0[1]).method_2() == 329)
			{
				headInset = width * 0.29833335f;
				shaftInset = width * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2;
				headSpan = height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
			}
			break;
		case 3:
			headInset = width * (Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[0]).method_0()) / float_2);
			shaftInset = width * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[1]).method_0()) / float_2;
			headSpan = height * Convert.ToSingle(((ShapeParameter)Parent.Controller.arrayList_0[2]).method_0()) / float_2;
			break;
		}
		// Continuing the example: shaftWidth is 39.61, headDepth (W/2 − headInset) is 40.33 and
		// tipInset is 71.20. halfShaft is 19.81, shaftOffset is 8.99, and shaftLeft is 80.19,
		// equal to shaftInset.
		shaftWidth = width - shaftInset * 2f;
		// headCenter is the distance from the band's outer edge to the side tips. The horizontal
		// band is therefore 2·headCenter tall, and the third head is 2·headCenter wide.
		headCenter = headSpan;
		float headDepth = (width - headInset * 2f) / 2f;
		float tipInset = width / 2f - headCenter;
		float headLength = headDepth;
		float halfShaft = shaftWidth / 2f;
		// shaftOffset is the gap between the band's outer edge and the horizontal shaft, which
		// centers that shaft on headCenter.
		float shaftOffset = headCenter - shaftWidth / 2f;
		float shaftLeft = width / 2f - halfShaft;
		PointF[] points = new PointF[17];
		switch (Parent.zoom)
		{
		case 2:
		case 3:
			// Points 0 to 2 form the downward head at bottom center. Its base lies headLength
			// above the bottom and spans from tipInset to Width − tipInset.
			points[0] = new PointF(left + tipInset, top + height - headLength);
			points[1] = new PointF(left + width / 2f, top + height);
			points[2] = new PointF(left + width - tipInset, top + height - headLength);
			// Points 3 and 4 run up the vertical shaft's right side to the horizontal shaft's
			// lower edge, at top + shaftOffset + shaftWidth.
			points[3] = new PointF(left + width - shaftLeft, top + height - headLength);
			points[4] = new PointF(left + width - shaftLeft, top + shaftOffset + shaftWidth);
			points[5] = new PointF(left + width - headLength, top + shaftOffset + shaftWidth);
			points[6] = new PointF(left + width - headLength, top + 2f * headCenter);
			// Right tip at top + headCenter. Points 5 to 9 outline the right head and points 10 to
			// 14 the left head, then 15 and 16 return down the vertical shaft's left side.
			points[7] = new PointF(left + width, top + headCenter);
			points[8] = new PointF(left + width - headLength, top);
			points[9] = new PointF(left + width - headLength, top + shaftOffset);
			points[10] = new PointF(left + headLength, top + shaftOffset);
			points[11] = new PointF(left + headLength, top);
			points[12] = new PointF(left, top + headCenter);
			points[13] = new PointF(left + headLength, top + 2f * headCenter);
			points[14] = new PointF(left + headLength, top + 2f * headCenter - shaftOffset);
			points[15] = new PointF(left + shaftLeft, top + 2f * headCenter - shaftOffset);
			points[16] = new PointF(left + shaftLeft, top + height - headLength);
			break;
		case 1:
		case 4:
			// The same outline mirrored top to bottom, with each y measured up from the bottom.
			// For example, point 6's height − 2·shaftOffset − 2·halfShaft equals height −
			// 2·headCenter.
			points[0] = new PointF(left + tipInset, top + headLength);
			points[1] = new PointF(left + width / 2f, top);
			points[2] = new PointF(left + width - tipInset, top + headLength);
			points[3] = new PointF(left + width - shaftLeft, top + headLength);
			points[4] = new PointF(left + width - shaftLeft, top + height - shaftOffset - 2f * halfShaft);
			points[5] = new PointF(left + width - headLength, top + height - shaftOffset - 2f * halfShaft);
			points[6] = new PointF(left + width - headLength, top + height - 2f * shaftOffset - 2f * halfShaft);
			points[7] = new PointF(left + width, top + height - shaftOffset - halfShaft);
			points[8] = new PointF(left + width - headLength, top + height);
			points[9] = new PointF(left + width - headLength, top + height - shaftOffset);
			points[10] = new PointF(left + headLength, top + height - shaftOffset);
			points[11] = new PointF(left + headLength, top + height);
			points[12] = new PointF(left, top + height - shaftOffset - halfShaft);
			points[13] = new PointF(left + headLength, top + height - 2f * shaftOffset - 2f * halfShaft);
			points[14] = new PointF(left + headLength, top + height - shaftOffset - 2f * halfShaft);
			points[15] = new PointF(left + shaftLeft, top + height - shaftOffset - 2f * halfShaft);
			points[16] = new PointF(left + shaftLeft, top + headLength);
			break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		// AddPolygon closes the outline from point 16 back to point 0.
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
