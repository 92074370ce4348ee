/*
 * Computes a 17-vertex polygon with pointed tips at the centre of one edge and at the left and
 * right edges, sized from up to three adjustment values read from ShapeHost.ausc.agss. The number
 * of parameters and the ids returned by xzf() decide which of three measurements (headInset,
 * stemInset, headDepth) take a parameter's xze() value and which keep built-in fractions of the
 * size. These measurements are turned into derived lengths, which fill a vertex table whose
 * orientation ShapeHost.aurq picks.
 */
using MellaRio.Core;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CalloutShape3 : ShapeBase
{
	internal CalloutShape3(RenderContext context, float width, float height, ShapeStyle style) : base(context, width, height, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float stemWidth = 0f;
		float headLength = 0f;
		float wingOffset = 0f;
		float headInset = 0f;
		float stemInset = 0f;
		float headDepth = 0f;
		// Each parameter value is divided by 21600 and multiplied by width for the insets or by
		// height for the depth, so a value of 10800 on a 100-wide shape gives an inset of 50.
		int count = ShapeHost.ausc.agss.Count;
		switch (count)
		{
		case 1:
			// With a single parameter, id 327 sets headInset, 328 sets stemInset and any other id
			// sets headDepth, while the other two measurements keep their defaults.
			if (((ShapeParameter)ShapeHost.ausc.agss[0]).xzf() == 327)
			{
				headInset = width * (Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[0]).xze()) / 21600f);
				stemInset = width * 0.40097222f;
				headDepth = height * 0.28800926f;
			}
			else if (((ShapeParameter)ShapeHost.ausc.agss[0]).xzf() == 328)
			{
				headInset = width * 0.29833335f;
				stemInset = width * Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[0]).xze()) / 21600f;
				headDepth = height * 0.28800926f;
			}
			else
			{
				headInset = width * 0.29833335f;
				stemInset = width * 0.40097222f;
				headDepth = height * Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[0]).xze()) / 21600f;
			}
			break;
		case 2:
			// Two parameters are matched only as the id pairs 327 then 328, 327 then 329, or 328
			// then 329, each pair supplying the two measurements its ids select while the third
			// keeps its default.
			if (((ShapeParameter)ShapeHost.ausc.agss[0]).xzf() == 327 && ((ShapeParameter)ShapeHost.ausc.agss[1]).xzf() == 328)
			{
				headInset = width * (Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[0]).xze()) / 21600f);
				stemInset = width * Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[1]).xze()) / 21600f;
				headDepth = height * 0.28800926f;
			}
			else if (((ShapeParameter)ShapeHost.ausc.agss[0]).xzf() == 327 && ((ShapeParameter)ShapeHost.ausc.agss[1]).xzf() == 329)
			{
				headInset = width * (Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[0]).xze()) / 21600f);
				stemInset = width * 0.40097222f;
				headDepth = height * Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[1]).xze()) / 21600f;
			}
			else if (((ShapeParameter)ShapeHost.ausc.agss[0]).xzf() == 328 && ((ShapeParameter)ShapeHost.ausc.agss[1]).xzf() == 329)
			{
				headInset = width * 0.29833335f;
				stemInset = width * Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[0]).xze()) / 21600f;
				headDepth = height * Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[1]).xze()) / 21600f;
			}
			break;
		case 3:
			// Three parameters are taken by position as headInset, stemInset and headDepth,
			// without checking their ids.
			headInset = width * (Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[0]).xze()) / 21600f);
			stemInset = width * Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[1]).xze()) / 21600f;
			headDepth = height * Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[2]).xze()) / 21600f;
			break;
		default:
			// Zero parameters, or more than three, use the built-in fractions for all three
			// measurements.
			headInset = width * 0.29833335f;
			stemInset = width * 0.40097222f;
			headDepth = height * 0.28800926f;
			break;
		}
		// With the defaults on a 100 by 100 box, stemWidth = 100 - 2 * 40.097 = 19.806 and
		// halfStem = 9.903. The other lengths are wing = (100 - 2 * 29.833) / 2 = 20.167, headLeft
		// = 50 - 28.8 = 21.2 and stemLength = 28.8 - 9.903 = 18.897, and stemLeft works out equal
		// to stemInset.
		stemWidth = width - stemInset * 2f;
		headLength = headDepth;
		wingOffset = (width - headInset * 2f) / 2f;
		float headLeft = width / 2f - headLength;
		float wing = wingOffset;
		float halfStem = stemWidth / 2f;
		float stemLength = headLength - stemWidth / 2f;
		float stemLeft = width / 2f - halfStem;
		PointF[] points = new PointF[17];
		// Values 1 and 4 put the centre tip at the top and the side tips headLength above the
		// bottom edge, since height - stemLength - halfStem equals height - headLength. Values 2
		// and 3 mirror this vertically, with the centre tip at the bottom and the side tips
		// headLength below the top.
		switch (ShapeHost.aurq)
		{
		case 1:
		case 4:
			points = new PointF[]
			{
				new PointF(x + headLeft, y + wing),
				new PointF(x + width / 2f, y),
				new PointF(x + width - headLeft, y + wing),
				new PointF(x + width - stemLeft, y + wing),
				new PointF(x + width - stemLeft, y + height - stemLength - 2f * halfStem),
				new PointF(x + width - wing, y + height - stemLength - 2f * halfStem),
				new PointF(x + width - wing, y + height - 2f * stemLength - 2f * halfStem),
				new PointF(x + width, y + height - stemLength - halfStem),
				new PointF(x + width - wing, y + height),
				new PointF(x + width - wing, y + height - stemLength),
				new PointF(x + wing, y + height - stemLength),
				new PointF(x + wing, y + height),
				new PointF(x, y + height - stemLength - halfStem),
				new PointF(x + wing, y + height - 2f * stemLength - 2f * halfStem),
				new PointF(x + wing, y + height - stemLength - 2f * halfStem),
				new PointF(x + stemLeft, y + height - stemLength - 2f * halfStem),
				new PointF(x + stemLeft, y + wing)
			};
			break;
		case 2:
		case 3:
			points = new PointF[]
			{
				new PointF(x + headLeft, y + height - wing),
				new PointF(x + width / 2f, y + height),
				new PointF(x + width - headLeft, y + height - wing),
				new PointF(x + width - stemLeft, y + height - wing),
				new PointF(x + width - stemLeft, y + stemLength + stemWidth),
				new PointF(x + width - wing, y + stemLength + stemWidth),
				new PointF(x + width - wing, y + 2f * headLength),
				new PointF(x + width, y + headLength),
				new PointF(x + width - wing, y),
				new PointF(x + width - wing, y + stemLength),
				new PointF(x + wing, y + stemLength),
				new PointF(x + wing, y),
				new PointF(x, y + headLength),
				new PointF(x + wing, y + 2f * headLength),
				new PointF(x + wing, y + 2f * headLength - stemLength),
				new PointF(x + stemLeft, y + 2f * headLength - stemLength),
				new PointF(x + stemLeft, y + height - wing)
			};
			break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
