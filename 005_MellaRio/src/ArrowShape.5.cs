/*
 * Builds the outline of a three-headed arrow as one closed 17-point polygon inside a bounding
 * rectangle. Three lengths come either from the element's adjustment list or from fixed default
 * fractions. The first two, the head offset and the shaft offset, run across the width, and the
 * third, the head depth, runs down the height. Adjustment entries are matched by their xdr() tag.
 * Layout values derived from the three lengths then place the vertices, with element.atjy choosing
 * whether the arrowhead on the vertical axis sits at the top or the bottom.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class ArrowShape : ShapePainter2
{
	internal ArrowShape(RenderContext context, float first, float second, ShapeStyle2 style)
		: base(context, first, second, style)
	{
	}

	/// <summary>
	/// Returns a new path on each call; the bounds supply the origin and the width and height that
	/// every length is scaled by.
	/// </summary>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		var x = bounds.X;
		var y = bounds.Y;
		var w = bounds.Width;
		var h = bounds.Height;
		float headOffset = 0f;
		float shaftOffset = 0f;
		float headDepth = 0f;
		// The number of adjustment entries decides which lengths are read from them. Each entry's
		// xdq() value is a fraction of 21600, so 10800 on a width of 100 gives 50.
		switch (element.atkk.afru.Count)
		{
		case 1:
			// With one entry, an xdr() tag of 327, 328 or anything else picks which single length
			// it sets, and the other two keep their defaults.
			if (((AdjustValue)element.atkk.afru[0]).xdr() == 327)
			{
				headOffset = w * (Convert.ToSingle(((AdjustValue)element.atkk.afru[0]).xdq()) / 21600f);
				shaftOffset = w * 0.40097222f;
				headDepth = h * 0.28800926f;
			}
			else if (((AdjustValue)element.atkk.afru[0]).xdr() == 328)
			{
				headOffset = w * 0.29833335f;
				shaftOffset = w * Convert.ToSingle(((AdjustValue)element.atkk.afru[0]).xdq()) / 21600f;
				headDepth = h * 0.28800926f;
			}
			else
			{
				headOffset = w * 0.29833335f;
				shaftOffset = w * 0.40097222f;
				headDepth = h * Convert.ToSingle(((AdjustValue)element.atkk.afru[0]).xdq()) / 21600f;
			}
			break;
		case 2:
			// Two entries are read only for the tag pairs 327 then 328, 327 then 329, and 328 then
			// 329, in that order.
			if (((AdjustValue)element.atkk.afru[0]).xdr() == 327)
			{
				if (((AdjustValue)element.atkk.afru[1]).xdr() == 328)
				{
					headOffset = w * (Convert.ToSingle(((AdjustValue)element.atkk.afru[0]).xdq()) / 21600f);
					shaftOffset = w * Convert.ToSingle(((AdjustValue)element.atkk.afru[1]).xdq()) / 21600f;
					headDepth = h * 0.28800926f;
				}
				else if (((AdjustValue)element.atkk.afru[1]).xdr() == 329)
				{
					headOffset = w * (Convert.ToSingle(((AdjustValue)element.atkk.afru[0]).xdq()) / 21600f);
					shaftOffset = w * 0.40097222f;
					headDepth = h * Convert.ToSingle(((AdjustValue)element.atkk.afru[1]).xdq()) / 21600f;
				}
			}
			else if (((AdjustValue)element.atkk.afru[0]).xdr() == 328 && ((AdjustValue)element.atkk.afru[1]).xdr() == 329)
			{
				headOffset = w * 0.29833335f;
				shaftOffset = w * Convert.ToSingle(((AdjustValue)element.atkk.afru[0]).xdq()) / 21600f;
				headDepth = h * Convert.ToSingle(((AdjustValue)element.atkk.afru[1]).xdq()) / 21600f;
			}
			break;
		// Three entries are taken by position without checking tags: head offset, shaft offset,
		// head depth.
		case 3:
			headOffset = w * (Convert.ToSingle(((AdjustValue)element.atkk.afru[0]).xdq()) / 21600f);
			shaftOffset = w * Convert.ToSingle(((AdjustValue)element.atkk.afru[1]).xdq()) / 21600f;
			headDepth = h * Convert.ToSingle(((AdjustValue)element.atkk.afru[2]).xdq()) / 21600f;
			break;
		// No entries, or more than three, fall back to the defaults for all three lengths.
		default:
			headOffset = w * 0.29833335f;
			shaftOffset = w * 0.40097222f;
			headDepth = h * 0.28800926f;
			break;
		}

		// With the defaults on a 100 by 100 box, shaftWidth is 100 - 2*40.1 ≈ 19.8, sideInset is
		// (100 - 59.7)/2 ≈ 20.2, tipInset is 50 - 28.8 = 21.2 and neck is 28.8 - 9.9 = 18.9.
		var shaftWidth = w - shaftOffset * 2f;
		var headHeight = headDepth;
		var sideInset = (w - headOffset * 2f) / 2f;
		var tipInset = w / 2f - headHeight;
		var edge = sideInset;
		var halfShaft = shaftWidth / 2f;
		var neck = headHeight - shaftWidth / 2f;
		// Algebraically this equals shaftOffset, so the shaft's long edges sit shaftOffset in from
		// each side of the box.
		var shaftInset = w / 2f - halfShaft;
		var points = new PointF[17];
		// Vertices are listed in drawing order; a value of 1 or 4 puts the vertical arrowhead at
		// the top, and 2 or 3 puts it at the bottom.
		switch (element.atjy)
		{
		// Points 1, 7 and 12 are the tips touching the top, right and left edges; the two side
		// heads are centred neck plus halfShaft above the bottom.
		case 1:
		case 4:
			points[0] = new PointF(x + tipInset, y + edge);
			points[1] = new PointF(x + w / 2f, y);
			points[2] = new PointF(x + w - tipInset, y + edge);
			points[3] = new PointF(x + w - shaftInset, y + edge);
			points[4] = new PointF(x + w - shaftInset, y + h - neck - 2f * halfShaft);
			points[5] = new PointF(x + w - edge, y + h - neck - 2f * halfShaft);
			points[6] = new PointF(x + w - edge, y + h - 2f * neck - 2f * halfShaft);
			points[7] = new PointF(x + w, y + h - neck - halfShaft);
			points[8] = new PointF(x + w - edge, y + h);
			points[9] = new PointF(x + w - edge, y + h - neck);
			points[10] = new PointF(x + edge, y + h - neck);
			points[11] = new PointF(x + edge, y + h);
			points[12] = new PointF(x, y + h - neck - halfShaft);
			points[13] = new PointF(x + edge, y + h - 2f * neck - 2f * halfShaft);
			points[14] = new PointF(x + edge, y + h - neck - 2f * halfShaft);
			points[15] = new PointF(x + shaftInset, y + h - neck - 2f * halfShaft);
			points[16] = new PointF(x + shaftInset, y + edge);
			break;
		// The same outline reflected top to bottom: the tip touches the bottom edge and the side
		// heads are centred headHeight below the top.
		case 2:
		case 3:
			points[0] = new PointF(x + tipInset, y + h - edge);
			points[1] = new PointF(x + w / 2f, y + h);
			points[2] = new PointF(x + w - tipInset, y + h - edge);
			points[3] = new PointF(x + w - shaftInset, y + h - edge);
			points[4] = new PointF(x + w - shaftInset, y + neck + shaftWidth);
			points[5] = new PointF(x + w - edge, y + neck + shaftWidth);
			points[6] = new PointF(x + w - edge, y + 2f * headHeight);
			points[7] = new PointF(x + w, y + headHeight);
			points[8] = new PointF(x + w - edge, y);
			points[9] = new PointF(x + w - edge, y + neck);
			points[10] = new PointF(x + edge, y + neck);
			points[11] = new PointF(x + edge, y);
			points[12] = new PointF(x, y + headHeight);
			points[13] = new PointF(x + edge, y + 2f * headHeight);
			points[14] = new PointF(x + edge, y + 2f * headHeight - neck);
			points[15] = new PointF(x + shaftInset, y + 2f * headHeight - neck);
			points[16] = new PointF(x + shaftInset, y + h - edge);
			break;
		}

		// AddPolygon closes the figure from the last vertex back to the first.
		var path = new GraphicsPath();
		path.AddPolygon(points);
		return path;
	}
}
